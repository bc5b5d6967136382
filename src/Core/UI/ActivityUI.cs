/*
 * Scene-wide activity screen controller, reachable through the static Instance that is set in
 * Awake. On Start it instantiates the manipulative zone, passes each serialized input block to its
 * component, and then shows or hides buttons according to the activity settings. Lock and UnLock
 * keep a reference count and dim or restore the interactive elements only when the count leaves or
 * returns to zero. Opening the widget menu hides the button bar and the keyboard, and the zone's
 * CloseStarted event undoes that. CloseApplication resets the session and loads a scene chosen
 * from the active session type.
 */
using System;
using Contents.AppletSelector;
using CategorizedSprite;
using Contents.UI.Others;
using Core.Game;
using Core.Game.Data;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Configuration;
using Core.ManipulativeZone.Selector;
using Core.ManipulativeZone.Trash;
using Core.Others;
using Core.UI.Components;
using static Definitions.General;
using TMPro;
using Utils;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Core.UI
{
	public class ActivityUI : MonoBehaviour
	{
		/// <summary>
		/// Raised only when the lock count goes from 0 to 1 or from 1 to 0, not on every Lock or
		/// UnLock call.
		/// </summary>
		public event VoidDelegate OnLockEvent;
		public event VoidDelegate OnUnlockEvent;

		public static ActivityUI Instance { get; private set; }

		public MessagePanelScreen MessagePanel => _messagePanel;
		
		private string _statementTextString;
		
		/// <summary>
		/// These flags are applied once in Start by InitComponentsSettings, and ManageButtonState
		/// reads two of them again later. Buttons are not re-shown or re-hidden if a flag changes
		/// afterwards.
		/// </summary>
		[Header("Activity Settings")]
		[SerializeField] private bool _disableMultitouch = true;
		[SerializeField] private bool _enableHelpComponent = true;
		[SerializeField] private bool _enableTutorialComponent = true;
		[SerializeField] private bool _enableProgresBarComponent = true;
		[SerializeField] private bool _enableWidgetsComponent = true;
		[SerializeField] private bool _enableInputBox = true;
		[SerializeField] private bool _enableSubmitButton = true;
		[SerializeField] private bool _enablePauseButton = true;
		[SerializeField] private bool _showTutorialOnStart;
		
		[Header("Tutorial Settings")]
		[SerializeField] private UITutorialComponent.TutorialInputs _tutorialInputs;
		
		[Header("Widgets Settings")]
		[SerializeField] private ManipulativeZone.UIWidgetsComponent.WidgetsInputs _widgetsInputs;
		
		[Header("Character Expression Settings")]
		[SerializeField] private UICharacterExpressionsComponent.ExpressionsInputs _expressionsInputs;
		
		[Header("Progress Bar Settings")]
		[SerializeField] private UIBarComponent.BarInputs _barInputs;

		[Header("Text Settings")]
		[SerializeField] private UIStatementTextComponent.TextInputs _textInputs;

		[Header("Help Pro Component Settings")]
		[SerializeField] private UIHelpComponentPro.HelpInputs _helpProInputs;
		
		[Header("UI Elements")]
		[SerializeField] private GameObject _tutorialContainer;
		[SerializeField] private GameObject _statementTextPanel;
		[SerializeField] private QuavezoInputField _inputField;
		private GameObject _widgetsParent;
		[SerializeField] private GameObject _buttonsUI;
		[SerializeField] private GameObject _disconnectPanelGO;

		[Header("UI Buttons")]
		[SerializeField] private UIComponent _audioButton;
		[SerializeField] private UIComponent _tutorialButton;
		private UIComponent _closeWidgetMenuButton;
		[SerializeField] private UIComponent _submitButton;
		[SerializeField] private UIComponent _pauseButton;

		[Header("UI Components")]
		[SerializeField] private UIBarComponent _progressBarComponent;
		[SerializeField] private UIPauseComponent _pauseComponent;
		[SerializeField] private UITutorialComponent _tutorialComponent;
		[SerializeField] private UITransitionPanelComponent _uiTransitionPanelComponent;
		[SerializeField] private UIStatementTextComponent _statementText;
		[SerializeField] private UICharacterExpressionsComponent _characterExpressionsComponent;
		[SerializeField] private NumericKeyBoard _keyboard;
		/// <summary>
		/// Holds the keyboard's IsFixed value captured when the widget menu opens; it is restored
		/// when the menu closes.
		/// </summary>
		bool _keyboardFixedStatus;
		[SerializeField] private UIHelpComponentPro _helpComponentPro;
		[SerializeField] private UIDevToolComponent _devToolComponent;
		
		[Header("Manipulative Zone")]
		[FormerlySerializedAs("_widgetZoneReferences")]
		[SerializeField] private Core.ManipulativeZone.ManipulativeZoneController _manipulativeZoneControllerPrefab;
		[SerializeField] private Transform _manipulativeZoneParent;
		[SerializeField] private UIComponent _manipulativeZoneButton;

		[Header("Session control components")]
		[SerializeField] private Core.CityBuilder.FeelingsPostsessionUIController _postSessionFeelings;
		[SerializeField] private GameObject _offlineModePanel;

		[SerializeField] private Utils.MessagePanelScreen _messagePanel;

		[SerializeField] private CategorizedSpriteLibrary _categorizedSpriteLibrary;

		[SerializeField] private GameObject _widgets3DParent;

		[SerializeField] private global::Contents.Tools.ProDraggableBounds _defaultDraggableBounds;

		public QuavezoInputField InputField => _inputField;
		public UIComponent SoundButton => _audioButton;
		public UIComponent SubmitButton => _submitButton;
		public UIComponent PauseButton => _pauseButton;
		public UIComponent ManipulativeZoneButton => _manipulativeZoneButton;
		public UIPauseComponent PauseButtonComponent => _pauseComponent;
		public bool IsSubmitButtonEnable => _enableSubmitButton;
		/// <summary>
		/// Set by the first CloseApplication call and never cleared here, so any later call returns
		/// at once.
		/// </summary>
		bool _hasClickedClose;

		public bool IsLocked => _currentLockingUsers != 0;
		/// <summary>
		/// Number of outstanding Lock calls. IsLocked is true for any nonzero value, including a
		/// negative one left by an unmatched UnLock.
		/// </summary>
		int _currentLockingUsers;

		public ManipulativeZoneController ManipulativeZoneController { get; private set; }
		public Core.CityBuilder.FeelingsPostsessionUIController PostSessionFeelings => _postSessionFeelings;
		public GameObject OfflineModePanel => _offlineModePanel;
		public CategorizedSpriteLibrary SpriteLibrary => _categorizedSpriteLibrary;
		public TransitionPanelController TransitionPanelController => _uiTransitionPanelComponent.TransitionPanel;
		public GameObject Widgets3DParent => _widgets3DParent;
		public global::Contents.Tools.ProDraggableBounds DefaultDraggableBounds => _defaultDraggableBounds;
		public GameObject DisconnectPanelGO => _disconnectPanelGO;

		/// <summary>
		/// Matches on the exact requested type, so a subclass, the UIComponent base type, or any
		/// type not listed gets null. Example: GetUIComponent&lt;UIPauseComponent&gt;() returns
		/// _pauseComponent. The progress bar case returns directly instead of going through res.
		/// </summary>
		public T GetUIComponent<T>() where T : UIComponent
		{
			T res = null;
			Type componentType = typeof(T);
			
			if (componentType == typeof(UIBarComponent))
			{
				return _progressBarComponent as T;
			}

			if (componentType == typeof(UITutorialComponent))
			{
				res = _tutorialComponent as T;
			}

			else if (componentType == typeof(UICharacterExpressionsComponent))
			{
				res = _characterExpressionsComponent as T;
			}

			else if (componentType == typeof(UIStatementTextComponent))
			{
				res = _statementText as T;
			}

			else if (componentType == typeof(UIPauseComponent))
			{
				res = _pauseComponent as T;
			}

			else if(componentType == typeof(UIHelpComponentPro))
			{
				res = _helpComponentPro as T;
			}

			else if(componentType == typeof(UIDevToolComponent))
			{
				res = _devToolComponent as T;
			}

			else if(componentType == typeof(UITransitionPanelComponent))
			{
				res = _uiTransitionPanelComponent as T;
			}

			return res;
		}
		
		private void Start()
		{
			// WARNING:  ManipulativeZone should be loaded before loading other components
			LoadManipulativeZone();
			
			// Runs after the zone exists so that the widget inputs can be passed to it.
			LoadComponents();
			InitComponentsSettings();
			// With the default _disableMultitouch of true, multi-touch is turned off. The setting
			// is global and is not restored by this class.
			Input.multiTouchEnabled = !_disableMultitouch;
		}

		//Se carga en el awake
		void Awake()
		{
			// Assigned in Awake so other objects can reach Instance from their own Start. A later
			// Awake of another ActivityUI replaces it.
			Instance = this;
			Screen.orientation =  ScreenOrientation.LandscapeLeft;
		}
		
		void LoadManipulativeZone()
		{
			// The zone's CloseStarted event drives CloseWidgetMenuUI, so closing the zone restores
			// the button bar and the keyboard state.
			ManipulativeZoneController = Instantiate(_manipulativeZoneControllerPrefab, _manipulativeZoneParent);
			ManipulativeZoneController.CloseStarted += CloseWidgetMenuUI;
			_widgetsParent = ManipulativeZoneController.gameObject;
			// Subscribes through the static ManipulativeZoneController.Instance rather than the
			// instantiated reference. A click on the deselect area closes the numeric keyboard.
			Core.ManipulativeZone.ManipulativeZoneController.Instance.DeselectZoneClicked += delegate
			{
				NumericKeyBoard.Instance.CloseAnimatedNumericKeyboard();
			};
		}
		
		private void InitComponentsSettings()
		{
			_inputField.gameObject.SetActive( _enableInputBox );
			
			_submitButton.gameObject.SetActive( _enableSubmitButton );
			_manipulativeZoneButton.gameObject.SetActive( _enableWidgetsComponent );

			_pauseButton.gameObject.SetActive( _enablePauseButton );
			
			_progressBarComponent.IsEnabled = _enableProgresBarComponent;
			// The tutorial container's visibility at start follows _showTutorialOnStart alone,
			// while _enableTutorialComponent only governs the tutorial button.
			_tutorialContainer.SetActive( _showTutorialOnStart);
			_tutorialButton.gameObject.SetActive( _enableTutorialComponent );
			_devToolComponent.gameObject.SetActive(Debug.isDebugBuild);
		}
		
		/// <summary>
		/// Each component that is present receives its serialized inputs. Assigning Inputs calls
		/// the component's OnInputsAreSet hook, so that component is configured at this point.
		/// Missing references are skipped.
		/// </summary>
		private void LoadComponents()
		{
			if (_tutorialComponent != null)
			{
				_tutorialComponent.Inputs = _tutorialInputs;
			}

			if (ManipulativeZoneController != null)
			{
				ManipulativeZoneController.SetActivityWidgetsConfiguration(new ActivityWidgetsConfiguration(_widgetsInputs));
			}

			if (_characterExpressionsComponent != null)
			{
				_characterExpressionsComponent.Inputs = _expressionsInputs;
			}
			
			if (_progressBarComponent != null)
			{
				_progressBarComponent.Inputs = _barInputs;
			}

			if (_statementText != null)
			{
				_statementText.Inputs = _textInputs;
			}

			if (_helpComponentPro != null)
			{
				_helpComponentPro.Inputs = _helpProInputs;
			}
		}
		
		public void OpenWidgetMenuUI()
		{
			// Saved before OpenWidgetMenu clears IsFixed, so that CloseWidgetMenu can put the
			// value back.
			_keyboardFixedStatus = _keyboard.IsFixed;
			OpenWidgetMenu();
		}

		public void CloseWidgetMenuUI()
		{
			CloseWidgetMenu();
		}

		/// <summary>
		/// Undoes OpenWidgetMenu. It shows the button bar again and, when the keyboard was fixed
		/// before the menu opened, reopens the keyboard and restores its IsFixed flag.
		/// </summary>
		void CloseWidgetMenu()
		{
			_buttonsUI.SetActive(true);
			if (_keyboardFixedStatus)
				_keyboard.OpenAnimatedNumericKeyboard();
			_keyboard.IsFixed = _keyboardFixedStatus;
			NumericKeyBoard.Instance.CloseAnimatedNumericKeyboard();
		}

		void OpenWidgetMenu()
		{
			// Hides the keyboard and the button bar before opening the zone. OpenWidgetMenuUI has
			// already saved the earlier IsFixed value.
			_keyboard.IsFixed = false;
			_keyboard.CloseAnimatedNumericKeyboard();
			_buttonsUI.SetActive(false);
			ManipulativeZoneController.Open();
		}
		
		/// <summary>
		/// Toggles based on activeInHierarchy, not activeSelf. An item that is self-active under an
		/// inactive parent reads as false and is set active again, with no visible change.
		/// </summary>
		public void ShowHideItem(GameObject item)
		{
			bool state = item.activeInHierarchy;
			item.SetActive(!state);
		}

		/// <summary>
		/// Reference-counted. For example, two Lock calls followed by one UnLock leave the UI
		/// locked; the controls come back and OnUnlockEvent fires only on the second UnLock.
		/// </summary>
		public void Lock()
		{
			_currentLockingUsers++;
			if (_currentLockingUsers == 1)
			{
				ManageButtonState(false);
				OnLockEvent?.Invoke();
			}
		}

		public void UnLock()
		{
			_currentLockingUsers--;
			if (_currentLockingUsers == 0)
			{
				ManageButtonState(true);
				OnUnlockEvent?.Invoke();
			}
		}

		/// <summary>
		/// The unlock branch touches the same elements under the same conditions as the lock
		/// branch, which keeps each UIComponent's own lock count balanced. The input field uses
		/// interactable, a plain flag that is not counted.
		/// </summary>
		void ManageButtonState(bool unlocked)
		{
			if (unlocked == false)
			{
				_audioButton.Lock();
				_manipulativeZoneButton.Lock();
				_submitButton.Lock();
				_pauseComponent.Lock();
				_helpComponentPro.Lock();
				_inputField.interactable = false;
				NumericKeyBoard.Instance?.Lock();
				if (_enableTutorialComponent)
				{
					_tutorialButton.Lock();
				}

				if (_enableWidgetsComponent)
				{
					//Blocking widgets UI 
					_manipulativeZoneButton.Lock();
				}
			}
			else
			{
				//Unblocking standart UI 
				_inputField.interactable = true;
				_helpComponentPro.Unlock();
				_audioButton.Unlock();
				_manipulativeZoneButton.Unlock();
				_submitButton.Unlock();
				_pauseComponent.Unlock();
				NumericKeyBoard.Instance?.Unlock();
				if (_enableTutorialComponent)
				{
					_tutorialButton.Unlock();
				}

				if (_enableWidgetsComponent)
				{
					//Unblocking widgets UI 
					_manipulativeZoneButton.Unlock();
				}
			}
		}

		/// <summary>
		/// Guarded so that repeated clicks start only one scene load. The target scene is chosen by
		/// priority: a testing session first, then an active curriculum session, then a fair
		/// session, then a home account; otherwise the school code option decides.
		/// </summary>
		public void CloseApplication()
		{
			if (_hasClickedClose)
				return;
			_hasClickedClose = true;
			
			SessionController.RebootState();

			var targetScene = "";

			if (TestingSession.Instance != null)
			{
				ActivityManagerController._fromActivity = !AlleraLoginData.SchoolCodeOption;
				if (TestingSession.Instance != null)
				{
					targetScene = "ActivityManager";
					TestingSession.Instance.OnActivityIsCompleted();
				}
			}
			else if (Core.Curriculum.CurriculumSession.IsCurriculumSessionActive)
			{
				targetScene = "UI_AppletSelector_SettingsMenu";
				Core.Curriculum.CurriculumSession.CloseActivity();
			}
			else if (Core.Game.Fair.FairSession.IsFairSessionActive)
			{
				targetScene = "FairHome";
			}
			else if (AccountData.IsHomeAccount)
			{
				targetScene = SessionController.GetSessionSceneToLoadForCurrentUser();
			}
			else
			{
				// Example: with SchoolCodeOption true, the user's session scene is loaded;
				// otherwise, Home.
				targetScene = AlleraLoginData.SchoolCodeOption ? SessionController.GetSessionSceneToLoadForCurrentUser() : "Home";
			}

			// The scene loads in the animation's completion callback, which captures the
			// targetScene chosen above.
			_uiTransitionPanelComponent.StartAnimation(
				TransitionPanelController.Direction.up,
				() => SceneLoader.LoadScene(targetScene));
		}
		
		private void OnDestroy()
		{
			// Clears the static reference so that no caller reaches a destroyed object through
			// Instance.
			Instance = null;
		}
	}
}
