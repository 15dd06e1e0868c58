using UnityEngine;

public class BossAudio : SceneAudio
{
    public string BossName = string.Empty;

    private bool bossIsDead = false;

    public bool StartAtAwake;
     // Use this for initialization
    private void Start()
    {

        // StartAtAwake adds one immediate play; the loop starts in every case.
        if(StartAtAwake)
            PlaySound();
 
            StartCoroutine(SoundLoop());
    }

    // Update is called once per frame
    private void Update()
    {
        // Reacts only on the frame IsBossDead turns true, then disables itself so it cannot fire
        // again.
        if (bossIsDead != BossManager.SceneInstance.IsBossDead && BossManager.SceneInstance.IsBossDead)
        {
            //if boss is dead stop playing boss music.
            enabled = false;
            AudioController.Stop(subItem, 1.0f);
            // The death clip name is BossName + "Dead".
            AudioController.Play(BossName + "Dead");
        }

        bossIsDead = BossManager.SceneInstance.IsBossDead;
    }
}
