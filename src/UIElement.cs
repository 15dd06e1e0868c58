/*
 * A UI panel component that shows and hides itself by toggling its GameObject and, when it has a
 * tween, by playing that tween forward or in reverse, sampling it at an end instead when
 * "immediate" is in the parameters. Initialize must run before use: it hooks tween completion,
 * applies the starting visibility and captures the position tween's start point and delay. Flow
 * elements compare their flowIndex with the controller's to choose the show delay and the position
 * a hide tweens from. Subclasses extend it through _Initialize, _Show, _Hide and Refresh.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIElement : MonoBehaviour
{
    public Action<UIElement> onShow;
    public Action<UIElement> onHide;

    public bool startHidden = true;
    public bool startShown;
    public string group1 = string.Empty;
    public string group2 = string.Empty;
    public string group3 = string.Empty;
    public Vector3 endPosition = Vector3.zero;

    public UITweener tween;
    public bool flow;
    public int flowIndex = -1;
    public bool inverseEnd;
    private TweenPosition tweenPos;

    private bool _initialized;
    private bool _hidden;
    private bool _working;
    private Vector3 startPosition = -Vector3.one;
    private float delayTime = -1f;

    public void Initialize()
    {
        // The one-time setup runs on the first call only. The tween capture below runs on every
        // call, after the setup, so the first starting Show or Hide runs before tweenPos is set.
        if (!_initialized)
        {
            _initialized = true;
            _Initialize();
        }

        if (tween != null && tween.GetType() == typeof(TweenPosition))
        {
            tweenPos = tween as TweenPosition;
            startPosition = tweenPos.from;
            delayTime = tweenPos.delay;
        }
    }

    protected virtual void _Initialize()
    {
        if (tween != null)
        {
            // The completion callback is added only if the tween does not already list one with
            // that method name.
            EventDelegate eventDelegate = tween.onFinished.Find(x => x.methodName == "OnTweenComplete");
            if(eventDelegate == null)
            {
                eventDelegate = new EventDelegate(this, "OnTweenComplete");
                tween.onFinished.Add(eventDelegate);
            }
        }

        // startHidden takes precedence over startShown; when neither is set, an active element is
        // only refreshed.
        if (startHidden)
        {
            Hide("immediate");
        }
        else if(startShown)
        {
            Show();
        }
        else if(gameObject.activeInHierarchy)
        {
            Refresh();
        }
        _hidden = gameObject.activeSelf;
    }

    public virtual void Refresh()
    {

    }

    public void Show()
    {
        Show(string.Empty);
    }

    public void Show(string parameters)
    {
        // The "immediate" token is stripped so that _Show receives only the remaining parameters.
        bool immediate = parameters.Contains("immediate");
        if (immediate)
        {
            parameters = parameters.Replace("immediate", string.Empty);
        }

        if (_working)
        {
            // Cancels a pending DeactivateOnDelay from an unfinished hide, which would otherwise
            // switch the element off after this show.
            StopAllCoroutines();
        }
        gameObject.SetActive(true);

        if(onShow != null)
        {
            onShow(this);
        }

        if(!flow)
        {
            if(tweenPos != null)
            {
                tweenPos.delay = delayTime;
            }
        }
        else
        {
            if(tweenPos != null)
            {
                // A flow element at the controller's current step gets a 0.1 second delay, and any
                // other flow element gets none.
                if(UIController.SceneInstance.flowIndex == flowIndex)
                {
                    tweenPos.delay = 0.1f;
                }
                else
                {
                    tweenPos.delay = 0f;
                }
            }
        }

        if (tween != null)
        {
            // Animated show:
            if (!immediate)
            {
                AudioController.Play("SHOWPANEL");
                _working = true;
                tween.enabled = false;
                // An animated show restarts from the tween's start; an immediate show samples the
                // end state and leaves the tween disabled.
                tween.Sample(0f, false);
                tween.PlayForward();
            }
            else
            {
                AudioController.Play("HIDEPANEL");
                tween.enabled = true;
                tween.Sample(1f, true);
                tween.enabled = false;
                _working = false;
            }
        }

        _Show(parameters);
        _hidden = false;
        Refresh();
    }

    protected virtual void _Show(string parameters)
    {
    }

    public void Hide()
    {
        Hide(string.Empty);
    }

    public void Hide(string parameters)
    {
        bool immediate = parameters.Contains("immediate");
        if (immediate)
        {
            parameters = parameters.Replace("immediate", string.Empty);
        }

        if (_working)
        {
            StopAllCoroutines();
        }

        if(onHide != null)
        {
            onHide(this);
        }

        if (gameObject.activeInHierarchy && tween != null)
        {
            if (flow && tweenPos != null)
            {                
                // Example: an element at step 2 hidden while the controller is at step 1 tweens
                // from its startPosition; at or behind the step, it tweens from endPosition, or
                // from the mirrored start when inverseEnd is set.
                if(flowIndex > UIController.SceneInstance.flowIndex)
                {
                    tweenPos.from = startPosition;
                }
                else if(flowIndex <= UIController.SceneInstance.flowIndex)
                {
                    if(inverseEnd)
                    {
                        tweenPos.from = -startPosition;
                    }
                    else
                    {
                        tweenPos.from = endPosition;
                    }
                }
            }

            if (tweenPos != null)
            {
                tweenPos.delay = 0f;
            }

            if (!immediate)
            {
                _working = true;
                tween.enabled = false;
                tween.Sample(1f, false);
                tween.PlayReverse();
                // The reverse tween runs from the end sample, and the GameObject is deactivated
                // after the tween's duration.
                StartCoroutine(DeactivateOnDelay(tween.duration));
            }
            else
            {
                tween.enabled = true;
                tween.Sample(0f, true);
                tween.enabled = false;
                gameObject.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }

        _Hide(parameters);
        _hidden = true;
    }

    protected virtual void _Hide(string parameters)
    {
    }

    public void OnTweenComplete()
    {
        _working = false;
    }

    public bool SharesGroupWith(UIElement otherElement)
    {
        // Slots are compared only with the same slot on the other element, and empty slots never
        // match. Example: a group1 of "Menu" against a group2 of "Menu" gives false.
        return (!string.IsNullOrEmpty(group1) && !string.IsNullOrEmpty(otherElement.group1) && group1 == otherElement.group1) ||
            (!string.IsNullOrEmpty(group2) && !string.IsNullOrEmpty(otherElement.group2) && group2 == otherElement.group2) ||
            (!string.IsNullOrEmpty(group3) && !string.IsNullOrEmpty(otherElement.group3) && group3 == otherElement.group3);
    }

    protected virtual void OnDisable()
    {
        _working = false;
        _hidden = true;
    }

    protected IEnumerator DeactivateOnDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // A Show during the wait sets _hidden to false, which leaves the element active.
        if(_hidden)
        {
            gameObject.SetActive(false);
            _hidden = true;
            _working = false;
        }
    }

    public void UIControllerMessenger(string parameters)
    {
        // Forwards a tagged command string to the scene's controller, so the element can trigger
        // UI commands without holding a controller reference.
        UIController.SceneInstance.DoActionFromMessage(parameters);
    }
    public void UIControllerAddRoutingParam(string parameter)
    {
        UIController.SceneInstance.AddRoutingParameter(parameter);
    }
}
