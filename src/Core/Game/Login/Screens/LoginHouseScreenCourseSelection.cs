/*
 * Offers the educational plans the server enables for the stored country code and moves on once
 * one is picked. Awake hides every course button, shows a loading animation and sends the request.
 * The response hides the animation, then reveals and wires the button whose index equals each
 * plan's course value. A click stores the plan, copies it into the house information and goes to
 * the school-code screen when the player said they have one, otherwise to the gender screen.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Core.Game.Entities.UserManagement;
using static Core.Others.RequestPaths;
using Utils;

namespace Core.Game.Login.Screens
{
    /// <summary>
    /// Login house - courses
    /// </summary>
    public class LoginHouseScreenCourseSelection : LoginScreenController
    {
        [SerializeField] Button[] _buttons;
        [SerializeField] GameObject _loadingAnimation;

        EducationalPlan _selectedPlan;

        /// <summary>
        /// Entry point for the button listeners: remembers the plan, then submits at once.
        /// </summary>
        public void SetCourse(EducationalPlan plan)
        {
            _selectedPlan = plan;
            SubmitCourse();
        }

        public override void SetInputs()
        {
            LoginInstance.HouseInformation.CurrentInputs.educationalPlan = _selectedPlan;
            base.SetInputs();
        }

        public void SubmitCourse()
        {            
            // The plan is written into the house information before navigating, so the next screen
            // already sees it.
            SetInputs();

            if (LoginInstance != null)
            {
                // HaveSchoolCode true leads to house_schoolCode; false, as set when entering the
                // home branch, leads to house_gender.
                LoginController.LoginScreens targetScreen =
                    LoginInstance.HaveSchoolCode ? LoginController.LoginScreens.house_schoolCode : LoginController.LoginScreens.house_gender;

                GoToScreen(targetScreen);
            }
        }

        private void Awake()
        {
            base.Awake();
            SetInitialObjectState();
            ReceiveEnabledEducationalPlans();        
        }

        private void ReceiveEnabledEducationalPlans()
        {
            var args = new Dictionary<string, string>
            {
                {"countrycode", EncryptedPlayerPrefs.GetString("CountryCode")}
            };

            // A failed request leaves the buttons hidden. A course value outside the array range
            // throws inside the callback.
            RequestsController.SendGetRequest(LoginPaths.GET_EDUCATIONAL_PLANS, args, null, false, (request) =>
            {
                // Hidden before the error check so the animation also stops on a failed request.
                _loadingAnimation.SetActive(false);
                if (request.isHttpError || request.isNetworkError)
                    return;
                var data = JsonUtility.FromJson<ResponseData>(request.downloadHandler.text);

                foreach (var plan in data.educationalPlans)
                {
                    _buttons[plan.course.intValue].gameObject.SetActive(true);
                    // Each iteration captures its own plan, so every button submits the plan it
                    // was revealed for.
                    _buttons[plan.course.intValue].onClick.AddListener(() => SetCourse(plan));
                }
            });
        }
    
        private void SetInitialObjectState()
        {
            foreach (var button in _buttons)
                button.gameObject.SetActive(false);

            _loadingAnimation.SetActive(true);
        }

        #region JSON_STRUCTURE

        /// <summary>
        /// Shape read by JsonUtility; the field name must match the key in the response.
        /// </summary>
        [Serializable]
        public struct ResponseData
        {
            public EducationalPlan[] educationalPlans;
        }

        #endregion
    }
}
