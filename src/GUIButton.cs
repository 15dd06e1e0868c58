using System;
using UnityEngine;


public class GUIButton : MonoBehaviour
{
    // Definitions
    const float longPressTime = 0.5f;
    const float doubleClickTime = 0.5f;

    // Protected Fields
    protected bool _isPressed;
    protected float _longPressTimer;
    protected bool _clickedOnce;
    protected float _doubleClickTimer;

    // Exposed Fields
    public NGUIEventType eventType = NGUIEventType.ONCLICK;

    // Protected Methods
    protected virtual void Update() {
        // Unity still calls Update on disabled components only if invoked directly, so this guard
        // keeps manual calls inert too.
        if (this.enabled) {
            // Detect for long press
            if (_isPressed) {
                _longPressTimer += Time.deltaTime;
                // A hold of 0.5 seconds fires once, then the pressed state is cleared so it does
                // not repeat while the finger stays down.
                if (_longPressTimer >= longPressTime) {
                    _longPressTimer = 0f;
                    OnLongPress();

                    // Clear the pressed state directly so release is only reported on the actual release
                    _isPressed = false;
                }
            }
            else {
                _longPressTimer = 0f;
            }

            // Detection for doubleclick
            if (_clickedOnce) {
                _doubleClickTimer += Time.deltaTime;

                // After 0.5 seconds without a second click the pending first click is dropped, so
                // the next click starts a new pair.
                if (_doubleClickTimer >= doubleClickTime) {
                    _doubleClickTimer = 0f;
                    _clickedOnce = false;
                }
            }
        }
    }

    // Button Calls
    public void OnClick() {
        if (this.enabled) {
            // The second click does not reset _clickedOnce, so a third click within the window
            // also counts as a double click.
            if (!_clickedOnce) {

                _clickedOnce = true;
                _doubleClickTimer = 0f;
            }
            else {
                // Second OnClick()
                if (eventType == NGUIEventType.ONDOUBLECLICK) {
                    DoEffect();
                }

            }

            // Single click can be called at the same time as double click
            if (eventType == NGUIEventType.ONCLICK) {
                DoEffect();
            }
        }
    }

    public void OnPress(bool isDown) {
        if (this.enabled) {
            // Detection for long press
            _isPressed = isDown;

            // Press and release can both be detected
            if ((isDown && eventType == NGUIEventType.ONPRESS) || (!isDown && eventType == NGUIEventType.ONRELEASE))
                DoEffect();
        }
    }
    
    public void OnLongPress() {
        if (this.enabled && eventType == NGUIEventType.ONLONGPRESS) {
            DoEffect();
        }
    }

    public void OnSelect(bool selected) {
        if (this.enabled && selected && eventType == NGUIEventType.ONSELECT) {
            DoEffect();
        }
    }

    // Protected Methods
    protected virtual void DoEffect() {
        
    }
}
