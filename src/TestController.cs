/*
 * Keyboard harness for the ASM. Holding left or right keeps it in free-move, and otherwise it goes
 * idle. Holding fire starts a random attack every frame, and the damage and death keys start
 * knockback or death override states.
 */
using UnityEngine;

public class TestController : MonoBehaviour
{
    public ASM asm;
    public KeyCode keyCodeLeft = KeyCode.LeftArrow;
    public KeyCode keyCodeRight = KeyCode.RightArrow;
    public KeyCode keyCodeFire = KeyCode.Space;
    public KeyCode keyCodeDamage = KeyCode.D;
    public KeyCode keyCodeDeath = KeyCode.K;

    void Update()
    {
        if (Input.GetKey(keyCodeLeft) || Input.GetKey(keyCodeRight))
        {
            // The active check stops the move state from restarting on every frame while a key is
            // held; idle is guarded the same way.
            if (asm.IsActive(ASM.ASM_MovementStateType.FREEMOVE) == false)
            {
                asm.StartState(ASM.ASM_MovementStateType.FREEMOVE, new string[] { "Pistol" });
            }
        }
        else if (asm.IsActive(ASM.ASM_MovementStateType.IDLE) == false)
        {
            asm.StartState(ASM.ASM_MovementStateType.IDLE);
        }

        if (Input.GetKey(keyCodeFire))
        {
            // Integer Random.Range excludes the upper bound, so this picks 1, 2 or 3 with equal
            // chance, one per case.
            switch (UnityEngine.Random.Range(1, 4))
            {
                case 1:
                    asm.StartState(ASM.ASM_ActionStateType.ATTACK, new string[] { "Pistol1" });
                    break;
                case 2:
                    asm.StartState(ASM.ASM_ActionStateType.ATTACK, new string[] { "Pistol2" });
                    break;
                case 3:
                    asm.StartState(ASM.ASM_ActionStateType.ATTACK, new string[] { "Pistol3" });
                    break;
            }
        }

        if (Input.GetKeyDown(keyCodeDamage))
        {
            // Because of the else if, pressing both keys in the same frame starts only knockback.
            asm.StartState(ASM.ASM_OverrideStateType.KNOCKBACK, new string[] { "Pistol" });
        }
        else if (Input.GetKeyDown(keyCodeDeath))
        {
            // Death uses the overload that takes an extra numeric argument, here 999.
            asm.StartState(ASM.ASM_OverrideStateType.DEAD, 999, new string[] { "Pistol" });
        }
    }
}
