using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stacks HUD buttons for consumables and kill combos vertically, one button per consumable name,
/// with the newest button highest.
/// </summary>
public class UseableButtonTray : MonoBehaviour
{
    public List<HUDUseableButton> buttons;
    public HUDUseableButton       buttonPrefab;
    public UseableButtonCasePrefab[] caseBasedPrefabs;
    /// <summary>
    /// Vertical spacing in local units between neighbouring buttons; button i sits at y =
    /// buttonPadding * i, so with 200 the third button sits at y = 400.
    /// </summary>
    public int buttonPadding = 200;
    
    /// <summary>
    /// Only ever increased here, by AddFreeUseKillstreak; nothing in this class reads or spends it.
    /// </summary>
    public int freeKillStreakUses = 0;
    
    /// <summary>
    /// Positions follow list order, so every add or remove must be followed by this call, or the
    /// buttons keep gaps or overlap.
    /// </summary>
    void UpdatePositioning()
    {
        for(int i = 0; i < buttons.Count; i++)
        {
            buttons[i].gameObject.transform.localPosition = new Vector3(0,buttonPadding*i, 0);
        }
    }
    
    /// <summary>
    /// Consumables with the same Name share one button: the stack count grows and each instance is
    /// queued on that button instead of a new button being created.
    /// </summary>
    public void AddConsumable(Consumable consumable, int stack = 1)
    {
        if(buttonPrefab != null)
        {
            HUDUseableButton button;
            // First we check to see if we already have this consumable/killstreak in the HUD
            button = GetExistingConsumableButton(consumable);

            // if it exists we just increase its stack number
            if(button != null)
            {
                // The new count is the old stack plus this call's stack; the count is not range
                // checked, so a zero or negative stack passes straight through.
                button.SetStack(button.stack + stack);
                // Only the passed instance is enqueued once, even when stack is greater than 1, so
                // the queue length and the stack count can differ.
                button.consumableQueue.Enqueue(consumable);
            }
            // otherwise we create instantiate a new button
            else
            {
                // Nothing is done while buttonPrefab is unassigned; the new instance spawns at the
                // tray's position and is then reparented under it.
                GameObject bg = (GameObject)Instantiate(buttonPrefab.gameObject, transform.position, buttonPrefab.transform.rotation);
                bg.transform.parent = transform;
                // Reset after reparenting so the button does not take on a scale from the parent
                // chain.
                bg.transform.localScale = Vector3.one;
                
                button = bg.GetComponent<HUDUseableButton>();
			
                // A prefab without a HUDUseableButton component leaves its spawned object in the
                // scene, but no button is tracked.
                if(button != null)
                {
                    bool foundCasePrefab = false;
				
                    // This is a "hack-like" way to get some visual variety in UseableButtons
                    // We all prefab a special button visual based upon whether the button name is equal to
                    // very specific prefab/hardcoded string. Ultimately we should run a switch on an enum
                    // value to cut down on string comparisons (a small, but real performance hit).
                    for(int c = 0; c < caseBasedPrefabs.Length; c++)
                    {
                        if(consumable.Name == caseBasedPrefabs[c].enabler)
                        {
                            if(caseBasedPrefabs[c].prefab != null)
                            {
                                GameObject newBG = (GameObject)Instantiate(caseBasedPrefabs[c].prefab, transform.position, caseBasedPrefabs[c].prefab.transform.rotation);
                                // The overlay becomes a child of the button, so it is destroyed
                                // and moved together with the button.
                                newBG.transform.parent = button.transform;
                                newBG.transform.localScale = Vector3.one;
                            }
						
                            // A matching case entry supplies its own disablePress and hideVisible,
                            // which replace the defaults for this button.
                            button.Init(consumable, caseBasedPrefabs[c].disablePress, caseBasedPrefabs[c].hideVisible, this, stack);
						
                            foundCasePrefab = true;
                        }
                    }
				
                    // Default Init is used only when no case entry matched the name.
                    if(!foundCasePrefab)
                    {
                        button.Init(consumable, this, stack);
                    }
				
                    // Lazy creation covers a tray whose list was never assigned in the inspector.
                    if(buttons == null)
                    {
                        buttons = new List<HUDUseableButton>();
                    }
				
                    buttons.Add(button);
				
                    UpdatePositioning();
                }
            }
        }
    }
    
    /// <summary>
    /// Removes every existing button, consumables included, so only this kill combo remains in the
    /// tray; the overloads that take disablePress do not do this.
    /// </summary>
    public void AddKillCombo(KillCombo killCombo, int stack = 1)
    {
        // This reads buttons.Count before the null check further down, so this overload needs the
        // list to exist already.
        if(buttons.Count > 0)
        {
            foreach(HUDUseableButton button in buttons)
            {
                // Destroy is deferred until the end of the frame, so the old objects can still be
                // seen for the rest of this frame.
                Destroy(button.gameObject);
            }
            buttons.Clear();
        }
		
        if(buttonPrefab != null)
        {
            GameObject bg = (GameObject)Instantiate(buttonPrefab.gameObject, transform.position, buttonPrefab.transform.rotation);
            bg.transform.parent = transform;
            bg.transform.localScale = Vector3.one;
		
            HUDUseableButton button = bg.GetComponent<HUDUseableButton>();
		
            if(button != null)
            {
                bool foundCasePrefab = false;
			
                // This is a "hack-like" way to get some visual variety in UseableButtons
                // We all prefab a special button visual based upon whether the button name is equal to
                // very specific prefab/hardcoded string. Ultimately we should run a switch on an enum
                // value to cut down on string comparisons (a small but real performance hit).
                for(int c = 0; c < caseBasedPrefabs.Length; c++)
                {
                    if(killCombo.Name == caseBasedPrefabs[c].enabler)
                    {
                        if(caseBasedPrefabs[c].prefab != null)
                        {
                            // Unlike the other overloads, the overlay is placed using the prefab's
                            // own stored position, which is then used again as its local offset
                            // below.
                            GameObject newBG = (GameObject)Instantiate(caseBasedPrefabs[c].prefab,  caseBasedPrefabs[c].prefab.transform.position, caseBasedPrefabs[c].prefab.transform.rotation);
                            newBG.transform.parent = button.gameObject.transform;
                            newBG.transform.localScale = Vector3.one;
                            // Sets the local offset after parenting, so the prefab's saved
                            // position becomes its position relative to the button.
                            newBG.transform.localPosition = caseBasedPrefabs[c].prefab.transform.position;
                        }
					
                        button.Init(killCombo, caseBasedPrefabs[c].disablePress, caseBasedPrefabs[c].hideVisible, this, stack);
					
                        foundCasePrefab = true;
                    }
                }
			
                if(!foundCasePrefab)
                {
                    button.Init(killCombo, this, stack);
                }
			
                if(buttons == null)
                {
                    buttons = new List<HUDUseableButton>();
                }
			
                buttons.Add(button);
			
                UpdatePositioning();
            }
        }
    }
    
    /// <summary>
    /// Same as the first AddConsumable, except that disablePress is used when no case entry
    /// matches; case entries still take priority.
    /// </summary>
    public void AddConsumable(Consumable consumable, bool disablePress, int stack = 1)
    {
        if(buttonPrefab != null)
        {
            HUDUseableButton button;
            // First we check to see if we already have this consumable/killstreak in the HUD
            button = GetExistingConsumableButton(consumable);

            // if it exists we just increase its stack number
            if(button != null)
            {
                button.SetStack(button.stack + stack);
                button.consumableQueue.Enqueue(consumable);
            }
            // otherwise we create instantiate a new button
            else
            {
                GameObject bg = (GameObject)Instantiate(buttonPrefab.gameObject, transform.position, buttonPrefab.transform.rotation);
                bg.transform.parent = transform;
                bg.transform.localScale = Vector3.one;
                
                button = bg.GetComponent<HUDUseableButton>();
			
                if(button != null)
                {
                    bool foundCasePrefab = false;
				
                    // This is a "hack-like" way to get some visual variety in UseableButtons
                    // We all prefab a special button visual based upon whether the button name is equal to
                    // very specific prefab/hardcoded string. Ultimately we should run a switch on an enum
                    // value to cut down on string comparisons (a small, but real performance hit).
                    for(int c = 0; c < caseBasedPrefabs.Length; c++)
                    {
                        if(consumable.Name == caseBasedPrefabs[c].enabler)
                        {
                            if(caseBasedPrefabs[c].prefab != null)
                            {
                                GameObject newBG = (GameObject)Instantiate(caseBasedPrefabs[c].prefab, transform.position, caseBasedPrefabs[c].prefab.transform.rotation);
                                newBG.transform.parent = button.transform;
                                newBG.transform.localScale = Vector3.one;
                            }
						
                            button.Init(consumable, caseBasedPrefabs[c].disablePress, caseBasedPrefabs[c].hideVisible, this, stack);
						
                            foundCasePrefab = true;
                        }
                    }
				
                    if(!foundCasePrefab)
                    {
                        button.Init(consumable, disablePress, this, stack);
                    }
				
                    if(buttons == null)
                    {
                        buttons = new List<HUDUseableButton>();
                    }
				
                    buttons.Add(button);
				
                    UpdatePositioning();
                }
            }
        }
    }
    
    /// <summary>
    /// Kill combos are never merged by name: every call adds a new button and keeps the existing
    /// ones.
    /// </summary>
    public void AddKillCombo(KillCombo killCombo, bool disablePress, int stack = 1)
    {
        if(buttonPrefab != null)
        {
            GameObject bg = (GameObject)Instantiate(buttonPrefab.gameObject, transform.position, buttonPrefab.transform.rotation);
            bg.transform.parent = transform;
            bg.transform.localScale = Vector3.one;

            HUDUseableButton button = bg.GetComponent<HUDUseableButton>();
		
            if(button != null)
            {
                bool foundCasePrefab = false;
				
                // This is a "hack-like" way to get some visual variety in UseableButtons
                // We all prefab a special button visual based upon whether the button name is equal to
                // very specific prefab/hardcoded string. Ultimately we should run a switch on an enum
                // value to cut down on string comparisons (a small, but real performance hit).
                for(int c = 0; c < caseBasedPrefabs.Length; c++)
                {
                    if(killCombo.Name == caseBasedPrefabs[c].enabler)
                    {
                        if(caseBasedPrefabs[c].prefab != null)
                        {
                            GameObject newBG = (GameObject)Instantiate(caseBasedPrefabs[c].prefab, transform.position, caseBasedPrefabs[c].prefab.transform.rotation);
                            newBG.transform.parent = button.transform;
                            newBG.transform.localScale = Vector3.one;
                        }
					
                        button.Init(killCombo, caseBasedPrefabs[c].disablePress, caseBasedPrefabs[c].hideVisible, this, stack);
					
                        foundCasePrefab = true;
                    }
                }
			
                if(!foundCasePrefab)
                {
                    button.Init(killCombo, disablePress, this, stack);
                }
			
                if(buttons == null)
                {
                    buttons = new List<HUDUseableButton>();
                }
			
                buttons.Add(button);
			
                UpdatePositioning();
            }
        }
    }
    
    /// <summary>
    /// Same as the other AddConsumable versions, with both disablePress and hideVisual used only
    /// when no case entry matches.
    /// </summary>
    public void AddConsumable(Consumable consumable, bool disablePress, bool hideVisual, int stack = 1)
    {
        if(buttonPrefab != null)
        {
            HUDUseableButton button;
            // First we check to see if we already have this consumable/killstreak in the HUD
            button = GetExistingConsumableButton(consumable);

            // if it exists we just increase its stack number
            if(button != null)
            {
                button.SetStack(button.stack + stack);
                button.consumableQueue.Enqueue(consumable);
            }
            // otherwise we create instantiate a new button
            else
            {
                GameObject bg = (GameObject)Instantiate(buttonPrefab.gameObject, transform.position, buttonPrefab.transform.rotation);
                bg.transform.parent = transform;
                bg.transform.localScale = Vector3.one;
                
                button = bg.GetComponent<HUDUseableButton>();
			
                if(button != null)
                {
                    bool foundCasePrefab = false;
				
                    // This is a "hack-like" way to get some visual variety in UseableButtons
                    // We all prefab a special button visual based upon whether the button name is equal to
                    // very specific prefab/hardcoded string. Ultimately we should run a switch on an enum
                    // value to cut down on string comparisons (a small, but real performance hit).
                    for(int c = 0; c < caseBasedPrefabs.Length; c++)
                    {
                        if(consumable.Name == caseBasedPrefabs[c].enabler)
                        {
                            if(caseBasedPrefabs[c].prefab != null)
                            {
                                GameObject newBG = (GameObject)Instantiate(caseBasedPrefabs[c].prefab, transform.position, caseBasedPrefabs[c].prefab.transform.rotation);
                                newBG.transform.parent = button.transform;
                                newBG.transform.localScale = Vector3.one;
                            }
						
                            button.Init(consumable, caseBasedPrefabs[c].disablePress, caseBasedPrefabs[c].hideVisible, this, stack);
						
                            foundCasePrefab = true;
                        }
                    }
				
                    if(!foundCasePrefab)
                    {
                        button.Init(consumable, disablePress, hideVisual, this, stack);
                    }
				
                    if(buttons == null)
                    {
                        buttons = new List<HUDUseableButton>();
                    }
				
                    buttons.Add(button);
				
                    UpdatePositioning();
                }
            }
        }
    }
    
    /// <summary>
    /// Adds a kill combo button without clearing the tray, and uses the caller's flags unless a
    /// case entry matches.
    /// </summary>
    public void AddKillCombo(KillCombo killCombo, bool disablePress, bool hideVisual, int stack = 1)
    {
        if(buttonPrefab != null)
        {
            GameObject bg = (GameObject)Instantiate(buttonPrefab.gameObject, transform.position, buttonPrefab.transform.rotation);
            bg.transform.parent = transform;
            bg.transform.localScale = Vector3.one;

            HUDUseableButton button = bg.GetComponent<HUDUseableButton>();
		
            if(button != null)
            {
                bool foundCasePrefab = false;
				
                // This is a "hack-like" way to get some visual variety in UseableButtons
                // We all prefab a special button visual based upon whether the button name is equal to
                // very specific prefab/hardcoded string. Ultimately we should run a switch on an enum
                // value to cut down on string comparisons (a small, but real performance hit).
                for(int c = 0; c < caseBasedPrefabs.Length; c++)
                {
                    if(killCombo.Name == caseBasedPrefabs[c].enabler)
                    {
                        if(caseBasedPrefabs[c].prefab != null)
                        {
                            GameObject newBG = (GameObject)Instantiate(caseBasedPrefabs[c].prefab, transform.position, caseBasedPrefabs[c].prefab.transform.rotation);
                            newBG.transform.parent = button.transform;
                            newBG.transform.localScale = Vector3.one;
                        }
					
                        button.Init(killCombo, caseBasedPrefabs[c].disablePress, caseBasedPrefabs[c].hideVisible, this, stack);
					
                        foundCasePrefab = true;
                    }
                }
			
                if(!foundCasePrefab)
                {
                    button.Init(killCombo, disablePress, hideVisual, this, stack);
                }
			
                if(buttons == null)
                {
                    buttons = new List<HUDUseableButton>();
                }
			
                buttons.Add(button);
			
                UpdatePositioning();
            }
        }
    }
    
    /// <summary>
    /// Removes the button from the list right away so the remaining buttons close up, while the
    /// GameObject itself is handed to DestructionManager.
    /// </summary>
    public void UseItem(HUDUseableButton button)
    {
        buttons.Remove(button);
		
        DestructionManager.Instance.MarkForDestruction(button.gameObject);
		
        UpdatePositioning();
    }
    
    /// <summary>
    /// Adds numUses without a limit, so negative values lower the count.
    /// </summary>
    public void AddFreeUseKillstreak(int numUses)
    {
        freeKillStreakUses += numUses;
    }
    
    /// <summary>
    /// Matches by Name, not by reference; kill combo buttons are skipped because their consumable
    /// is null.
    /// </summary>
    private HUDUseableButton GetExistingConsumableButton(Consumable consumable)
    {
        if(buttons != null)
        {
            foreach(HUDUseableButton hudButton in buttons)
            {
                if(hudButton.consumable != null && consumable.Name == hudButton.consumable.Name)
                {
                    return hudButton;
                }
            }
        }
		
        return null;
    }
}
