/*
 * Base for scene components that respond when the stored deep link matches their serialized type;
 * Start checks the match and runs ReactiveAction, and subclasses invoke OnReactEnded when done.
 */
using System;
using Core.DeepLink.Data;
using UnityEngine;

namespace Core.DeepLink.Component
{
    public abstract class DeepLinkReactive : MonoBehaviour
    {
        #region Fields

        [SerializeField] private DeepLinkType _deepLinkType;
        
        protected Action OnReactEnded;

        #endregion

        #region Public Methods

        protected abstract void ReactiveAction();

        #endregion

        protected virtual void Start()
        {
            // Subscribed before ReactiveAction runs, so the link is cleared once a subclass
            // signals completion.
            OnReactEnded += DeleteDeepLink;
            if (DeepLinkListener.ActiveDeepLink.DeepLinkType == _deepLinkType)
            {
                ReactiveAction();
            }
        }

        protected virtual void DeleteDeepLink()
        {
            DeepLinkListener.ActiveDeepLink = new BaseDeepLink();
        }
    }
}
