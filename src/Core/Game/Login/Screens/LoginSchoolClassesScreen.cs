/*
 * Builds the school's classroom overview, with one row per licensed course listing that course's
 * classrooms in ascending id order plus an empty slot for a new one. On enable it rebuilds the
 * rows from AccountData.SchoolInformation and records which licensed courses already have a
 * classroom. Submit is enabled only when each positively licensed course has a classroom and no
 * classroom lacks teachers. Clicking a classroom or the empty slot stores it as EditingClassroom
 * before switching screens. On disable the rows are destroyed and the collections dropped, to be
 * rebuilt on the next enable.
 */
#region
using System;
using System.Collections.Generic;
using System.Linq;
using Contents.UI.UtilsUI;
using Contents.Views.Login.Register;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using Core.Game.Login.Others;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
#endregion

namespace Core.Game.Login.Screens
{
  public class LoginSchoolClassesScreen : LoginScreenController
  {
    public enum ScreenMode
    {
      defaultMode,
      editClassrooms,
      editUsersMode
    }

    /// <summary>
    /// Translation key for the error shown when a course has no free licenses; it is passed to the
    /// message panel, not shown as text.
    /// </summary>
    private const string NO_FREE_LICENSES_MESSAGE_ID = "S5240";

    [SerializeField]
    private TextMeshProUGUI _schoolNameField;

    [SerializeField]
    private CourseContainer _courseContainerTemplate;

    [SerializeField]
    private Transform _courseContainer;

    [SerializeField]
    private JalleViaButton _submitButton;

    [SerializeField]
    private GameObject _errorPopup;

    [SerializeField]
    private Button _continueButton;

    [SerializeField]
    private GameObject _newYearPanel;

    [SerializeField]
    private GameObject _confirmationPopup;

    /// <summary>
    /// Maps a course id to the row holding its classrooms; CreateClassButtons fills it only for
    /// courses that have at least one classroom, and OnDisable sets it to null.
    /// </summary>
    Dictionary<string, CourseContainer> _courses = new Dictionary<string, CourseContainer>();

    /// <summary>
    /// Maps a course id to whether that course has a classroom row entry; keys are the positively
    /// licensed courses, added once in Awake and set true by SetClassroomsSetted.
    /// </summary>
    Dictionary<string, bool> _classroomsSettedOnSchool = new Dictionary<string, bool>();

    /// <summary>
    /// Every instantiated course row, kept so OnDisable can destroy them before the next rebuild.
    /// </summary>
    List<CourseContainer> _classroomRows = new List<CourseContainer>();

    /// <summary>
    /// Ids of courses whose license count is above zero; filled only once, because
    /// SetCourseForThisSchool returns early when the list is not empty.
    /// </summary>
    List<string> _coursesForThisSchool = new List<string>();


    /// <summary>
    /// Static, so the mode is shared by every instance and persists while screens are disabled and
    /// re-enabled.
    /// </summary>
    private static ScreenMode _screenMode;

    public static ScreenMode ScreenModeType
    {
      get => _screenMode;
      set => _screenMode = value;
    }

    public void ShowClasesMessage()
    {
      if ( LoginInstance != null )
        LoginInstance.ShowTranslatorMessage( "S2209", null, MessagePanelScreen.MessageType.warning );
    }

    public void OnClassroomClick( ClassroomContainer classroomContainer )
    {
      if ( LoginInstance != null )
      {
        LoginInstance.SchoolInformation.EditingClassroom = classroomContainer;
        GoToScreen( LoginController.LoginScreens.school_classesRegister );
      }
    }

    /// <summary>
    /// Reuses the empty slot's classroom object as a blank draft: id, teachers, users, name and
    /// icon are cleared while course is kept, so the register screen knows the course and its
    /// remaining seats.
    /// </summary>
    public void OnAddNewClassroomClick( EmptyClassroomContainer classroom )
    {
      if ( LoginInstance != null )
      {
        classroom.AttachedClassroom.id = 0;
        classroom.AttachedClassroom.teachers = null;
        classroom.AttachedClassroom.users = null;
        classroom.AttachedClassroom.name = null;
        classroom.AttachedClassroom.icon = null;
        LoginInstance.SchoolInformation.EditingClassroom = classroom;
        string course = LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.course;
        // Example: 30 licenses for the course and existing classrooms with max_users 10 and null
        // give 30 - 10 = 20 seats for the new classroom.
        LoginInstance.SchoolInformation.EditingClassroom.AttachedClassroom.max_users = FreeLicenses( course );

        GoToScreen( LoginController.LoginScreens.school_registerNewClass );
      }
    }

    private void ShowNoLicensesErrorMessage()
    {
      LoginInstance.MessagePanel.ShowTranslatorMessage( NO_FREE_LICENSES_MESSAGE_ID, null, MessagePanelScreen.MessageType.error );
    }

    /// <summary>
    /// True only when LicensesByCourse has the course and FreeLicenses is positive; the key check
    /// comes first because FreeLicenses reads the count through the indexer.
    /// </summary>
    private bool HasEnoughLicenses( EmptyClassroomContainer classroom )
    {
      string course = classroom.AttachedClassroom.course;
      if ( LoginInstance.SchoolInformation.LicensesByCourse.ContainsKey( course ) )
      {
        if ( FreeLicenses( course ) > 0 )
          return true;

        return false;
      }

      return false;
    }

    /// <summary>
    /// Remaining seats are the course's license count minus the max_users already reserved by its
    /// classrooms; the result is zero or negative when reservations reach or exceed the licenses.
    /// </summary>
    private int FreeLicenses( string course )
    {
      int licenses = LoginInstance.SchoolInformation.LicensesByCourse[course];
      int usedLicenses = FindFreeLicenses( course );
      return licenses - usedLicenses;
    }

    /// <summary>
    /// Sums max_users over the school's classrooms in the given course, counting null as 0; the
    /// returned total is the reserved seat count that FreeLicenses subtracts.
    /// </summary>
    private int FindFreeLicenses( string course )
    {
      int usedLicenses = 0;
      foreach ( Classroom classroom in LoginInstance.SchoolInformation.Classrooms )
        if ( classroom.course == course )
          usedLicenses += classroom.max_users ?? 0;
      return usedLicenses;
    }

    /// <summary>
    /// Course lists are built here, before the first OnEnable, because OnEnable's checks read
    /// _classroomsSettedOnSchool.
    /// </summary>
    private void Awake()
    {
      base.Awake();
      SetCourseForThisSchool();
      CreateClassroomSettedDictionary();
    }

    /// <summary>
    /// Reads licenses from LoginController.Instance, so that instance must already hold the school
    /// information when Awake runs.
    /// </summary>
    void SetCourseForThisSchool()
    {
      if ( _coursesForThisSchool.Count > 0 ) return;
      foreach ( var keyValue in LoginController.Instance.SchoolInformation.LicensesByCourse )
        if ( keyValue.Value > 0 )
          _coursesForThisSchool.Add( keyValue.Key );
    }

    /// <summary>
    /// Every course starts as false until SetClassroomsSetted finds a row for it; Add throws if a
    /// course id appears twice in the list.
    /// </summary>
    void CreateClassroomSettedDictionary()
    {
      foreach ( string courseId in _coursesForThisSchool )
        _classroomsSettedOnSchool.Add( courseId, false );
    }

    private void OnEnable()
    {
      // Picks the heading translation key by whether the account is already set up.
      string key = AccountData.IsSet ? "S3100" : "S5130";
      _schoolNameField.SetText( TextTranslator.GetCurrentLanguageValue( key, 0, out bool _, false ) );

      // Rows must exist before the checks below, which read _courses.
      UpdateView();
      _continueButton.onClick.AddListener( ContinueToExit );

      if ( LoginInstance != null )
      {
        // Starts true and stays true only if every classroom container in every course row reports
        // IsSet.
        bool isSetSchool = true;
        foreach ( CourseContainer course in _courses.Values )
        {
          SetClassroomsSetted();
          // The loop body is empty: the iterator stores the IsSet of the element just visited, and
          // the condition stops at the first false. Example: IsSet values true, false, true leave
          // isSetSchool false after two steps.
          for ( int i = 0;
            i < course.ClassroomsContainer.Count && isSetSchool;
            isSetSchool = course.ClassroomsContainer[i].IsSet, i++ )
          {}

          if ( !isSetSchool )
            break;
        }

        // SetContinueButton, called next, assigns Interactable again in both of its branches, so
        // its rule decides the final state.
        _submitButton.Interactable = isSetSchool;
      }
      else
      {
        _submitButton.gameObject.SetActive( false );
      }

      SetContinueButton();

      // The new-year panel appears only for an account not yet set whose school has moved forward
      // at least once.
      bool hasClass = AccountData.SchoolInformation.School.countMovedForward > 0;
      _newYearPanel.SetActive( !AccountData.IsSet && hasClass );
    }

    /// <summary>
    /// A course is marked true once it has an entry in _courses, which happens only when it has a
    /// classroom; entries are never set back to false.
    /// </summary>
    private void SetClassroomsSetted()
    {
      for ( int i = 0; i < _coursesForThisSchool.Count; i++ )
        if ( _courses.ContainsKey( _coursesForThisSchool[i] ) )
          _classroomsSettedOnSchool[_coursesForThisSchool[i]] = true;
    }

    private void ContinueToExit()
    {
      _confirmationPopup.SetActive( true );
    }

    /// <summary>
    /// Removing the listener pairs with the AddListener in OnEnable so repeated enables do not
    /// stack handlers; nulling the collections makes UpdateView create fresh ones.
    /// </summary>
    private void OnDisable()
    {
      _continueButton.onClick.RemoveListener( ContinueToExit );
      foreach ( CourseContainer classroom in _classroomRows )
        Destroy( classroom.gameObject );

      _classroomRows = null;
      _courses = null;
    }

    /// <summary>
    /// Order matters: the collections must exist before InstantiateClassrooms adds rows to them.
    /// </summary>
    void UpdateView()
    {
      CreateCoursesdictionaryIfNeeded();
      CreateRowsListIfNeeded();
      InstantiateClassrooms();
    }

    /// <summary>
    /// Submit is enabled only when every course in _classroomsSettedOnSchool is marked true and no
    /// classroom has a null or empty teachers array.
    /// </summary>
    private void SetContinueButton()
    {
      bool isOk = true;
      foreach ( var keyValue in _classroomsSettedOnSchool )
        if ( !keyValue.Value )
          isOk = false;
      int teacherlessCount = GetTeacherlessClassroomsCount();

      if ( !isOk || teacherlessCount > 0 )
        _submitButton.Interactable = false;
      else
        _submitButton.Interactable = true;
    }

    private int GetTeacherlessClassroomsCount()
    {
      return LoginInstance.SchoolInformation.Classrooms.Count( classroom => classroom.teachers == null || classroom.teachers.Length == 0 );
    }

    /// <summary>
    /// Courses are laid out in ascending intValue order. A course gets a row whenever
    /// LicensesByCourse has its key, even with zero licenses, unlike _coursesForThisSchool, which
    /// needs a positive count. Each row gets its classrooms, a translated header with the license
    /// count, and an empty slot for a new classroom.
    /// </summary>
    private void InstantiateClassrooms()
    {
      if ( LoginInstance != null )
      {
        LoginSchoolInformation schoolInformation = AccountData.SchoolInformation;
        CourseContainer createdCourse = null;
        foreach ( Course course in schoolInformation.Courses.OrderBy( course => course.intValue ).ToArray() )
        {
          if ( schoolInformation.LicensesByCourse.ContainsKey( course.id ) )
          {
            createdCourse = CreateCourseRow();

            CreateClassButtons( course.id, schoolInformation.Classrooms, createdCourse );

            string courseName = GetCourseTranslation( schoolInformation, course.id );
            schoolInformation.LicensesByCourse.TryGetValue( course.id, out int licenses );
            createdCourse.SetCourseHeader( courseName, licenses );

            createdCourse.AddNewEmptyClassroom( course.id, licenses );
            _classroomRows.Add( createdCourse );
          }
        }
      }
    }
    /// <summary>
    /// Linear search over Courses by id; returns an empty string when no course matches.
    /// </summary>
    string GetCourseTranslation( LoginSchoolInformation schoolInformation, string courseId )
    {
      for ( int i = 0; i < schoolInformation.Courses.Length; i++ )
      {
        if ( schoolInformation.Courses[i].id == courseId )
          return schoolInformation.Courses[i].translation;
      }

      return string.Empty;
    }

    /// <summary>
    /// Clones the template under _courseContainer, activates the clone and moves it last so rows
    /// appear in creation order.
    /// </summary>
    CourseContainer CreateCourseRow()
    {
      CourseContainer newCourse = Instantiate( _courseContainerTemplate, _courseContainer );
      newCourse.gameObject.SetActive( true );
      newCourse.transform.SetAsLastSibling();
      _classroomRows.Add( newCourse );
      return newCourse;
    }

    /// <summary>
    /// Sorting by id, reversing, then walking from the last index back yields ascending id order:
    /// ids 3, 1, 2 sort to 1, 2, 3, reverse to 3, 2, 1, and the backward walk visits 1, 2, 3. Only
    /// classrooms of the target course are added, and the first match registers the row in
    /// _courses.
    /// </summary>
    void CreateClassButtons( string courseLicenseKey, Classroom[] classrooms, CourseContainer createdCourse )
    {
      Classroom[] orderedArray = classrooms.OrderBy( classroom => classroom.id ).ToArray();
      Array.Reverse( orderedArray );
      string targetCourseKey = courseLicenseKey;

      for ( int i = orderedArray.Length - 1; i >= 0; i-- )
      {
        string classroomCourseKey = orderedArray[i].course;
        if ( targetCourseKey == classroomCourseKey )
        {
          if ( !_courses.ContainsKey( classroomCourseKey ) )
            _courses.Add( classroomCourseKey, createdCourse );

          _courses[classroomCourseKey].AddClassroom( orderedArray[i] );
        }
      }
    }

    private void CreateCoursesdictionaryIfNeeded()
    {
      if ( _courses == null )
        _courses = new Dictionary<string, CourseContainer>();
    }

    private void CreateRowsListIfNeeded()
    {
      if ( _classroomRows == null )
        _classroomRows = new List<CourseContainer>();
    }
  }
}
