/*
 * Drives one multiple-choice answer button: it shows optional text and an optional image, turns
 * clicks into an event carrying the button, and plays result animations. Initialize must run
 * first, because it builds the events, hooks the click listener and hands the color-fade
 * coroutines to the animation helper, and both TriggerAnimation and the click path rely on that.
 * Each animation pairs an Animator trigger with a fade of the button background toward a
 * configured color, and announces itself through two events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Shared;
using Core.EventManager;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Contents.Motors.MSU
{
   public class MSUButton : MonoBehaviour
   {
      [Header("Variation modifiable components")] 
      [SerializeField] private Transform _instantiationParent;
      [SerializeField] private TextMeshProUGUI _textField;
      [SerializeField] private Image _image;
      
      [Header("Fixed components")] 
      [SerializeField] private MSUButtonAnimations _buttonAnimations;
      [SerializeField] private Button _button;
      [SerializeField] private Animator _animator;
      [SerializeField] private Image _buttonImage;
      [SerializeField] private ButtonColorConfiguration _colorConfiguration;
      
      public Transform InstantiationParent => _instantiationParent;
      public TextMeshProUGUI TextField => _textField;
      public Animator Animator => _animator;
      public Image Image => _image;
      public int Id { get; private set; }
      public Image ButtonImage => _buttonImage;
      public ButtonColorConfiguration ButtonColorConfiguration => _colorConfiguration;

      public string Text
      {
         get => TextField.text;
         set
         {
            TextField.enabled=true;
            TextField.text = value;   
         }
      }

      public ImageParameters ImageComponents
      {
         set
         {
            Image.enabled = true;
            
            Image.sprite = value.Sprite;
            Image.color = value.Color;
         }
      }

      private OnButtonPressed _onButtonPressedEvent;
      private OnButtonStartedAnimation _onButtonStartedAnimationEvent;
      /// <summary>
      /// Unlike the other two events, this one carries no reference to the button, so one instance
      /// is created with the field and reused on every trigger.
      /// </summary>
      private readonly OnAnimatedActionStart _onAnimatedActionStartEvent = new OnAnimatedActionStart();
      
      public void Initialize(int id)
      {
         Id = id;

         // Both parts start hidden and empty, and only those later given a value through Text or
         // ImageComponents are shown.
         ResetText();
         ResetImage();

         _onButtonPressedEvent = new OnButtonPressed(this);
         _onButtonStartedAnimationEvent = new OnButtonStartedAnimation(this);
         
         _button.onClick.AddListener(OnPointerClickCallback);

         // Each fade is an iterator, so its body, including the read of the starting background
         // color, runs only once the animation helper starts it, not here.
         _buttonAnimations.Initialize(new Dictionary<MSUButtonAnimations.AnimationType, IEnumerator>
         {
            {MSUButtonAnimations.AnimationType.Correct, FadeAnimationColors(_colorConfiguration.Correct)},
            {MSUButtonAnimations.AnimationType.Fail, FadeAnimationColors(_colorConfiguration.Fail)},
            {MSUButtonAnimations.AnimationType.Hide, FadeAnimationColors(_colorConfiguration.Hide)}
         });
      }

      private void ResetText()
      {
         _textField.text = String.Empty;
         _textField.enabled = false;
      }

      private void ResetImage()
      {
         _image.sprite = null;
         _image.enabled = false;
      }
      
      private void OnPointerClickCallback()
      {
         EventManager.TriggerEvent(_onButtonPressedEvent);
      }

      public void TriggerAnimation(MSUButtonAnimations.AnimationType type)
      {
         _animator.SetTrigger(_buttonAnimations.GetTriggerFromAnimationType(type));
         _buttonAnimations.TriggerColorAnimation(type);
         EventManager.TriggerEvent(_onButtonStartedAnimationEvent);
         EventManager.TriggerEvent(_onAnimatedActionStartEvent);
      }

      public void Destroy()
      {
         // The listener is removed before the object is destroyed, so this button stops forwarding
         // clicks.
         _button.onClick.RemoveListener(OnPointerClickCallback);
         Destroy(gameObject);
      }

      private IEnumerator FadeAnimationColors(ButtonColorConfiguration.ColorFadeType fadeType)
      {
         var currentButtonColor = _buttonImage.color;
         var time = 0f;
         while(time < 1f)
         {
            // Progress grows by the frame time divided by the fade length, so a 0.5 s fade at 60
            // fps adds about 0.033 per frame and ends after about 30 frames.
            time += Time.deltaTime / fadeType.FadeIntTimeInSeconds;

            _buttonImage.color = Color.Lerp(currentButtonColor, fadeType.Color, time);
            yield return null;
         }

         // Leaves exactly the target color once progress reaches 1.
         _buttonImage.color = fadeType.Color;
      }

      public readonly struct ImageParameters
      {
         public ImageParameters( Sprite sprite, Color color )
         {
            Sprite = sprite;
            Color = color;
         }
         
         /// <summary>
         /// Without a given color the image is left untinted, using white.
         /// </summary>
         public ImageParameters( Sprite sprite )
         {
            Sprite = sprite;
            Color = Color.white;
         }
         
         public Sprite Sprite { get; }
         public Color Color { get; }
      }
   }
}
