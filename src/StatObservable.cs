/*
 * Keeps a list of stat observers and passes each name and value update to every one of them, in
 * the order they subscribed.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract class StatObservable
{
    private List<StatObserver> observers;

    public StatObservable()
    {
        observers = new List<StatObserver>();
    }

    /// <summary>
    /// Duplicates are allowed, and an observer added twice is notified twice.
    /// </summary>
    public void Subscribe(StatObserver obs)
    {
        observers.Add(obs);
    }

    /// <summary>
    /// Only the first matching entry is removed.
    /// </summary>
    public void Unsubscribe(StatObserver obs)
    {
        observers.Remove(obs);
    }

    public void NotifyObservers(string name, float value)
    {
        // Observers must not Subscribe or Unsubscribe from inside CheckUpdatedValue, because
        // changing a List during foreach throws InvalidOperationException.
        foreach (StatObserver obs in observers)
        {
            obs.CheckUpdatedValue(name, value);
        }
    }

    public void ClearObservers()
    {
        observers.Clear();
    }
}
