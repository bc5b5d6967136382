/*
 * Forwards clicks from a set of origin buttons or UI components to destination buttons, so one
 * keyboard can drive another. The constructor attaches a listener to each origin and keeps it for
 * Dispose. Clicks reach the destination only between Enable and Disable. AreLinksBroken lets the
 * owner detect destroyed endpoints and rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Core.UI;
using static Definitions.General;

namespace Contents.Widgets.AreaMultiplication
{
    /// <summary>
    /// This class allows changing what buttons do when pressed for external party
    /// </summary>
    public class AMButtonRedirector
    {
        /// <summary>
        /// One origin-to-destination link; exactly one of _originButton or _originUIComponent is
        /// set by each constructor.
        /// </summary>
        public class ButtonRedirection
        {
            public Button _originButton;
            public Button _destinationButton;
            public UIComponent _originUIComponent;
            /// <summary>
            /// The listener attached to the origin is stored so Dispose can remove that same
            /// delegate instance.
            /// </summary>
            internal VoidDelegate _voidDelegateCallback;
            internal UnityAction _unityActionCallback;

            public ButtonRedirection(Button originButton, Button destinationButton)
            {
                _originButton = originButton;
                _originUIComponent = null;
                _destinationButton = destinationButton;
            }

            public ButtonRedirection(UIComponent originUIComponent, Button destinationButton)
            {
                _originButton = null;
                _originUIComponent = originUIComponent;
                _destinationButton = destinationButton;
            }
        }

        private List<ButtonRedirection> _buttonRedirections;
        private bool _isRedirectionOn;

        public AMButtonRedirector(List<ButtonRedirection> buttonRedirections)
        {
            _buttonRedirections = buttonRedirections;

            foreach (var currentRedirection in _buttonRedirections)
            {
                if (currentRedirection._originButton != null)
                {
                    // The button is copied into a local variable inside the loop, so each lambda
                    // captures its own destination.
                    Button button = currentRedirection._destinationButton;

                    UnityAction action = () => OnButtonClickRedirection(button);
                    currentRedirection._originButton.onClick.RemoveListener(action);
                    currentRedirection._originButton.onClick.AddListener(action);

                    currentRedirection._unityActionCallback = action;
                }
                else if (currentRedirection._originUIComponent != null)
                {
                    Button button = currentRedirection._destinationButton;

                    VoidDelegate action = () => OnButtonClickRedirection(button);
                    currentRedirection._originUIComponent.OnPointerClickEvent -= action;
                    currentRedirection._originUIComponent.OnPointerClickEvent += action;

                    currentRedirection._voidDelegateCallback = action;
                }
            }
        }

        public void Enable()
        {
            // Listeners stay attached while disabled; the flag only stops forwarding.
            _isRedirectionOn = true;
        }

        public void Disable()
        {
            _isRedirectionOn = false;
        }

        public void Dispose()
        {
            // Removes the listeners but does not touch _isRedirectionOn or the list.
            foreach (var currentRedirection in _buttonRedirections)
            {
                if (currentRedirection._originButton != null)
                {
                    currentRedirection._originButton.onClick.RemoveListener(currentRedirection._unityActionCallback);
                }

                if (currentRedirection._originUIComponent != null)
                {
                    currentRedirection._originUIComponent.OnPointerClickEvent -= currentRedirection._voidDelegateCallback;
                }
            }
        }

        public bool AreLinksBroken()
        {
            // Returns true at the first link that lacks an origin or a destination, and also
            // returns true when the list is empty.
            bool linksBroken = true;
            foreach (var currentRedirection in _buttonRedirections)
            {
                linksBroken = (currentRedirection._originButton == null && currentRedirection._originUIComponent == null)
                    || (currentRedirection._destinationButton == null);

                if (linksBroken)
                {
                    break;
                }
            }
            return linksBroken;
        }

        private void OnButtonClickRedirection(Button destinationButton)
        {
            if (_isRedirectionOn)
            {
                // Invoking onClick runs the destination's listeners without an actual click on it.
                destinationButton.onClick.Invoke();
            }
        }
    }
}
