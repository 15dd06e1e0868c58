/*
 * Base behaviour for a step run on behalf of a SequenceManager: a request starts it at once when
 * it is idle and queues the manager otherwise. Update starts the next queued request whenever it
 * is idle and calls MainSequence each frame while a run is in progress. A subclass ends a run with
 * OnComplete, which clears the running state and notifies that run's manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SequenceItem : MonoBehaviour
{

    private SequenceManager sequenceManager;
    private bool inProgress = false;
    private Queue<SequenceManager> sequenceQueue;

    public virtual void BeginSequence(SequenceManager sequenceManager)
    {
        if (!inProgress)
        {
            this.sequenceManager = sequenceManager;
            BeginSequence();
        }
        else
        {
            sequenceQueue.Enqueue(sequenceManager);
        }
    }

    protected virtual void Awake()
    {
        sequenceQueue = new Queue<SequenceManager>();
    }

    protected virtual void Update()
    {
        ManageQueue();

        if (inProgress)
        {
            MainSequence();
        }
    }

    protected virtual void ManageQueue()
    {
        if (!inProgress)
        {
            if (sequenceQueue.Count > 0)
            {
                sequenceManager = sequenceQueue.Dequeue();
                inProgress = true;
                BeginSequence();
            }
        }
    }

    /// <summary>
    /// Overrides must call this base or set inProgress themselves, because the public BeginSequence
    /// relies on it to mark the run as started.
    /// </summary>
    protected virtual void BeginSequence()
    {
        inProgress = true;
    }

    protected virtual void MainSequence()
    {

    }

    protected virtual void OnComplete()
    {
        inProgress = false;
        sequenceManager.OnSequenceItemComplete();
    }
}
