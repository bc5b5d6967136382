/*
 * Drives one pack button in the fair view. ModifyValues stores the lock state, pack number, list
 * index and group cost, and it updates the label, the button sprite and the gem sprite and
 * opacity. Initialize then attaches one click behaviour chosen from those stored values, so
 * ModifyValues must run before it. A button at list index 0 to 3 in a group costing 0, or any
 * button while the subscription is premium, gets FairPackButtonPremiumBehaviour, which forwards
 * the pack and index to the callback. Every other button gets ShowPremiumPopUpFairButtonBehaviour.
 * TriggerFeedback and OnEnable set the Animator's Pressed and Lock parameters.
 */
using System;
using System.Linq;
using Core.Game.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Fair.Home
{
    public class FairPackButton : MonoBehaviour
    {
        [Header("Activity button references")] 
        [SerializeField] private GameObject _gameObject;
        
        [SerializeField] private Image _gemImage;
        [SerializeField] private Sprite[] _gemSprites;

        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Button _button;
        [SerializeField] private Image _buttonImage;

        /// <summary>
        /// Entry 0 holds the locked look and entry 1 the unlocked look, so the array needs at least
        /// two entries. ModifyValues and PlaySoundOnClick index it through _arrayIndex.
        /// </summary>
        [SerializeField] private LockStatusParameters[] _lockStatusParameters;

        private Animator _buttonAnimator;
        private int _pack;
        private int _arrayIndex;
        private int _indexInPackList;
        private bool _isLocked;
        private int _groupCost;
        
        public bool Active
        {
            set => _gameObject.SetActive(value);
            get => _gameObject.activeSelf;
        }

        /// <summary>
        /// List positions counted as free, but IsFreeActivity also requires the group cost to be 0.
        /// </summary>
        private readonly int[] _freeActivities = {0, 1, 2, 3};

        [Serializable]
        private struct LockStatusParameters
        {
            [SerializeField] private Sprite _sprite;
            [SerializeField] private AudioClip _audioClip;
            public Sprite Sprite => _sprite;
            public AudioClip AudioClip => _audioClip;
            public bool IsAudioPlayable => _audioClip != null; 
        }

        private void PlaySoundOnClick()
        {
            // Plays only when the entry for the current lock state has a clip, so a state without
            // a clip stays silent.
            if (_lockStatusParameters[_arrayIndex].IsAudioPlayable)
            {
                SoundManager.Instance.PlaySoundEffect(_lockStatusParameters[_arrayIndex].AudioClip, 1f, true);
            }
        }

        public void ModifyValues(bool isLocked, int pack, bool gemAchieved, int indexInPackList, int groupCost)
        {
            _isLocked = isLocked;
            // Maps the lock state to _lockStatusParameters: a locked button uses entry 0 and an
            // unlocked one uses entry 1.
            _arrayIndex = isLocked ? 0 : 1;
            _pack = pack;
            _text.text = pack.ToString();
            _buttonImage.sprite = _lockStatusParameters[_arrayIndex].Sprite;

            // _gemSprites needs two entries: 0 when the gem is not achieved and 1 when it is.
            _gemImage.sprite = !gemAchieved ? _gemSprites[0] : _gemSprites[1];

            _groupCost = groupCost;
            var color = _gemImage.color;
            // Locked buttons dim the gem to 30% opacity, and unlocked buttons show it fully.
            color.a = isLocked == true ? 0.3f : 1;
            _gemImage.color = color;

            _indexInPackList = indexInPackList;
            
            // Fetching the Animator here as well lets TriggerFeedback work once values are set,
            // even before Initialize runs.
            if(_buttonAnimator == null)
            {
                _buttonAnimator = GetComponent<Animator>();
            }
        }

        public void Initialize(Action<int, int> onClickCallback, Premium.Popup.PremiumPopupController premiumPopupController, ParentalPanelController parentalPanelController)
        {
            _buttonAnimator = GetComponent<Animator>();
            // For example, index 2 in a group costing 0 goes to the pack callback without premium,
            // while index 4 in the same group opens the premium popup.
            if (IsFreeActivity() || AccountData.Subscription.IsPremium)
            {
                // Initialize should run once per button, because each call adds another behaviour
                // component with its own click listener.
                gameObject.AddComponent<FairPackButtonPremiumBehaviour>().Init(_button, onClickCallback, _pack, _indexInPackList);
            }
            else 
            {
                // The popup behaviour clears every listener on _button before adding its own.
                gameObject.AddComponent<ShowPremiumPopUpFairButtonBehaviour>().Init(_button, premiumPopupController, parentalPanelController);
            }
        }

        private bool IsFreeActivity()
        {
            // Both conditions must hold, so index 0 in a group costing 5 is not free.
            return _freeActivities.Contains(_indexInPackList) && _groupCost == 0;
        }

        public void TriggerFeedback()
        {
            // Needs _buttonAnimator, which is set by ModifyValues, Initialize or OnEnable.
            _buttonAnimator.SetBool("Pressed", true);
            PlaySoundOnClick();
        }

        /// <summary>
        /// Runs before Initialize on first enable, so it fetches _buttonAnimator itself when
        /// ModifyValues has not set it yet.
        /// </summary>
        private void OnEnable()
        {
            if (_buttonAnimator == null)
            {
                _buttonAnimator = GetComponent<Animator>();
            }
            // Copies the last lock state stored by ModifyValues into the Animator's Lock
            // parameter. Before any ModifyValues call that state is false.
            _buttonAnimator.SetBool("Lock", _isLocked);
        }

        private void OnDestroy()
        {
            // Removes every listener on the Button, including those added by the attached
            // behaviour components.
            _button.onClick.RemoveAllListeners();
        }
    }
} 
