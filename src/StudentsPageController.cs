/*
 * Runs a paged editor for a classroom's students. The info form shows one student at a time, the
 * back and next buttons move between pages, and the save button sends the whole list to the
 * server. Init or InitEmptyClass has to run before the object is enabled, because OnEnable reads
 * the classroom copy and the list they create. The form's values are written back into
 * _editedStudents before each page change, add, save and disable. A successful save replaces the
 * classroom data in the login controller, the account data and ClassroomData. Leaving without
 * saving makes OnDisable write the edited users back into those same three stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using Core.Game.Login.Screens;
using Core.Others;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class StudentsPageController : Core.Game.Login.LoginScreenController
{
    [SerializeField]
    private StudentInfoForm _studentInfoForm;
    [SerializeField]
    private Button _backButton;
    [SerializeField]
    private Button _nextButton;
    [SerializeField]
    private Button _saveButton;
    [SerializeField]
    private TextMeshProUGUI _titleText;
    [SerializeField]
    private HorizontalScrollSnap _horizontalScrollSnap;

    /// <summary>
    /// Set after a successful save, so that OnDisable doesn't overwrite the saved data with local
    /// edits; every enable resets it.
    /// </summary>
    private bool _usersSaved;
    private readonly Vector2 SELECTED_ELEMENT_SCALE = new Vector2(1.1f, 1.1f);
    private readonly Vector2 DESELECTED_ELEMENT_SCALE = new Vector2(0.95f, 0.95f);
    /// <summary>
    /// Translation ids looked up through TextTranslator, one for the title prefix and one for the
    /// no-licence popup.
    /// </summary>
    private const string STUDENTS_TEXT_ID = "S4200";
    private const string NO_LICENCES_TEXT_ID = "S6164";
    private List<StudentInfo> _editedStudents;
    private List<StudentsMenuElement> _studentMenuElements;
    private Classroom _currentClassroom;
    private int _currentPage;
    /// <summary>
    /// A null max_users counts as zero, so such a classroom has no licences: the save button is
    /// hidden and the popup is shown.
    /// </summary>
    private bool ClassroomHasLicences => (_currentClassroom.max_users ?? 0) > 0;

    #region unity methods
    private void OnEnable()
    {
        _usersSaved = default;
        // Listeners are added here and removed in OnDisable, so each enable leaves exactly one of
        // each.
        _studentInfoForm.OnStudentRemoved += StudentRemoved;
        _studentInfoForm.OnStudentAdded += StudentAdded;
        _backButton.onClick.AddListener(BackButtonClicked);
        _nextButton.onClick.AddListener(NextButtonClicked);
        _saveButton.onClick.AddListener(SaveButtonClicked);
        SetTitle();
        _saveButton.gameObject.SetActive(ClassroomHasLicences);
        ShowPopupIfNoLicences();
        // A new-student request appends a blank page and opens it; otherwise the page moves to the
        // selected student, if there is one.
        if(LoginSchoolStudentsRegister.NewStudent)
        {
            AddEmptyUser();
        }
        else
        {
            GoToConcreteStudent();
        }
    }

    private void ShowPopupIfNoLicences()
    {
        if (!ClassroomHasLicences)
        {
            var language = TextTranslator.GetCurrentLanguageValue(NO_LICENCES_TEXT_ID, 0, out _);
            // The popup callback presses the login back button, so closing the popup leaves this
            // screen.
            LoginInstance.ShowMessageWithoutBackgroundButton(language, Utils.MessagePanelScreen.MessageType.standard, PopupCallback);
        }
    }

    private void PopupCallback()
    {
        LoginInstance.BackButton.onClick.Invoke();
    }

    private void SetTitle()
    {
        var text = TextTranslator.GetCurrentLanguageValue(STUDENTS_TEXT_ID, 0, out _);
        var classroomName = _currentClassroom.name;
        _titleText.SetText($"{text} {classroomName}");
    }

    private void GoToConcreteStudent()
    {
        if (LoginSchoolStudentsRegister.SelectedStudent != null)
        {
            // Matches by user id and takes that student's position in the list as the current
            // page.
            var selectedInfo = _editedStudents.FirstOrDefault(student => student.User.id.Equals(LoginSchoolStudentsRegister.SelectedStudent.id));
            var selectedIndex = _editedStudents.IndexOf(selectedInfo);
            _currentPage = selectedIndex;
        }
    }

    private void StudentRemoved(StudentInfo studentInfo)
    {
        // Rebuilds the classroom's user array from the remaining entries. The page index is left
        // alone, and UpdatePageInfo then clamps it. Example: three students on page 2, remove that
        // one, count becomes 2, and the page clamps to 1.
        _editedStudents.Remove(studentInfo);
        var array = new User[_editedStudents.Count];
        for (var i = 0; i < _editedStudents.Count; i++)
        {
            _editedStudents[i].UpdateUserObject();
            array[i] = _editedStudents[i].User;
        }
        _currentClassroom.users = array;
        SetButtonsVisibility();
        UpdatePageInfo();
    }

    private void BackButtonClicked()
    {
        SetStudentInfo();
        // Stores the visible form first, then steps back; on page 0 the page stays where it is.
        if (_currentPage > 0)
        {
            _currentPage --;
        }
        UpdatePageInfo();
    }

    private void NextButtonClicked()
    {
        SetStudentInfo();
        // This can step to Count, one past the last index, and UpdatePageInfo then clamps it back
        // to Count - 1.
        if (_currentPage < _editedStudents.Count)
        {
           _currentPage ++;
        }
        UpdatePageInfo();
    }

    private void SaveButtonClicked()
    {
        // Captures the visible form before the list is flattened, and each entry's User is rebuilt
        // through UpdateUserObject.
        _editedStudents[_currentPage] = _studentInfoForm.GetStudentInfo();
        var users = new List<User>();
        for (var i = 0; i < _editedStudents.Count; i++)
        {
            _editedStudents[i].UpdateUserObject();
            users.Add(_editedStudents[i].User);
        }
        _currentClassroom.users = users.ToArray();

        // ClassroomUpdateEnded receives the request's response data.
        GameRequestsController.ClassroomRequests.UpdateClassroomStudents(_currentClassroom, ClassroomUpdateEnded);
    }

    private void ClassroomUpdateEnded(GameRequestsController.ClassroomRequests.UpdateClassroomStudentsResponseData responseData)
    {
        // The response replaces the licences and classrooms in the login controller's school
        // information and the classrooms in the account's school information.
        LoginInstance.SchoolInformation.LicensesByCourse = responseData.licencesByCourse;
        LoginInstance.SchoolInformation.Classrooms = responseData.classrooms;
        AccountData.SchoolInformation.Classrooms = responseData.classrooms;

        //this data is uneccasry for students page, but is useful for home cards sorted by classroom
        ClassroomData.Instance.Classrooms = new Classroom[responseData.classrooms.Length];
        // Each classroom is copied with CreateCopy and given a new users array filled through
        // CreateUserCopy, instead of sharing the response's array.
        for (var i = 0; i < LoginInstance.SchoolInformation.Classrooms.Length; i++)
        {
            ClassroomData.Instance.Classrooms[i] = responseData.classrooms[i].CreateCopy();
            
            ClassroomData.Instance.Classrooms[i].users = new User[ClassroomData.Instance.Classrooms[i].users.Length];
            for (var j = 0; j < ClassroomData.Instance.Classrooms[i].users.Length; j++)
            {
                ClassroomData.Instance.Classrooms[i].users[j] = responseData.classrooms[i].users[j].CreateUserCopy();
            }
        }
        
        // Writes the server's user list for this classroom into the three stores before
        // _usersSaved is set, because that flag makes later calls skip this update.
        var classroom = responseData.classrooms.FirstOrDefault(classroom => classroom.id == _currentClassroom.id);
        SetCurrentUsersOnClassroom(classroom.users.ToList());
        _usersSaved = true;
        // When opened from home, the flag is consumed and the home scene is loaded; otherwise the
        // login back button returns to the previous screen.
        if(LoginSchoolStudentsRegister.FromHome)
        {            
            LoginSchoolStudentsRegister.FromHome = false;
            SceneLoader.LoadScene("Home");
        }
        else
        {
            LoginInstance.BackButton.onClick.Invoke();
        }
        
    }
    #endregion

    #region public methods

    public void Init(List<StudentInfo> studentInfos, Classroom currentClassroom)
    {
        // Copies the list, so adds and removals here don't change the caller's list, although the
        // StudentInfo objects themselves are shared.
        _editedStudents = new List<StudentInfo>(studentInfos);
        _currentClassroom = currentClassroom.CreateCopy();
        // A classroom with no users gets one blank student, so the form has a page to show.
        if (_currentClassroom.users == null || _currentClassroom.users.Length == 0)
        {
            AddEmptyUser();
        }
        SetButtonsVisibility();
    }

    public void InitEmptyClass(Classroom currentClassroom)
    {
        _editedStudents = new List<StudentInfo>();
        _currentClassroom = currentClassroom.CreateCopy();
        
        // Returns early because AddEmptyUser has already refreshed the page and the buttons
        // through UpdatePageInfo.
        if (_currentClassroom.users == null || _currentClassroom.users.Length == 0)
        {
            AddEmptyUser();
            return;
        }
        
        SetButtonsVisibility();
    }

    private void AddEmptyUser()
    {
        // The new student's plan, course, language and school code get fresh instances before the
        // entry is added.
        var studentInfo = new StudentInfo(_currentClassroom);
        studentInfo.User.educationalPlan = new EducationalPlan();
        studentInfo.User.educationalPlan.course = new Course();
        studentInfo.User.language = new Core.Game.Entities.Others.Language();
        studentInfo.User.schoolCode = new SchoolCode();
        
        _editedStudents.Add(studentInfo);
        User[] array = _editedStudents.Select(student => student.User).ToArray();
        _currentClassroom.users = array;
        // The new entry becomes the last page and is shown at once.
        _currentPage = _editedStudents.Count - 1;
        UpdatePageInfo();
    }

    private void StudentAdded()
    {
        // The visible form is stored before adding, so edits to the current student are kept; the
        // new student then becomes the last page.
        SetStudentInfo();
        var studentInfo = new StudentInfo(_currentClassroom);
        _editedStudents.Add(studentInfo);
        var array = new User[_editedStudents.Count];
        for (var i = 0; i < _editedStudents.Count; i++)
        {
            _editedStudents[i].UpdateUserObject();
            array[i] = _editedStudents[i].User;
        }
        _currentClassroom.users = array;
        _currentPage = _editedStudents.Count - 1;
        UpdatePageInfo();
    }

    #endregion

    private void SetButtonsVisibility()
    {
        // Back is hidden on the first page and next on the last, so with one student both are
        // hidden.
        _backButton.gameObject.SetActive(_currentPage != 0);
        _nextButton.gameObject.SetActive(_currentPage != _editedStudents.Count - 1);
    }

    private void SetStudentInfo()
    {
        _editedStudents[_currentPage] = _studentInfoForm.GetStudentInfo();
    }

    public void UpdatePageInfo()
    {
        if (_editedStudents.Count > 0)
        {
            // Keeps the page within 0 to Count - 1. Example: page 3 with three students becomes 2.
            _currentPage = Mathf.Clamp(_currentPage, 0, _editedStudents.Count-1);
        }
        SetButtonsVisibility();
        // Refills an emptied list with one blank student, so the form call below always finds an
        // entry.
        if (_editedStudents.Count <= 0)
        {
            AddEmptyUser();
        }
        _studentInfoForm.UpdateInformation(_currentClassroom, _editedStudents[_currentPage], _currentPage);
        SetClassroomDropdown();
    }

    private void SetClassroomDropdown()
    {
        if (_editedStudents[_currentPage].User.id == -1)
        {
            _studentInfoForm.SetClassroomDropDownInteractable(false);
            return;
        }
        
        _studentInfoForm.SetClassroomDropDownInteractable(true);
    }

    private void OnDisable()
    {
        // Captures the form and, unless a save has already happened, writes local edits to the
        // shared classroom data. The page is then reset, so the next enable starts at the first
        // student unless OnEnable picks another.
        SetCurrentUsersOnClassroom();
        _currentPage = 0;

        _studentInfoForm.OnStudentRemoved -= StudentRemoved;
        _studentInfoForm.OnStudentAdded -= StudentAdded;
        _backButton.onClick.RemoveListener(BackButtonClicked);
        _nextButton.onClick.RemoveListener(NextButtonClicked);
        _saveButton.onClick.RemoveListener(SaveButtonClicked);
    }

    private void SetCurrentUsersOnClassroom(List<User> users = null)
    {
        // This runs even after a save, so the list always holds the form's latest values.
        _editedStudents[_currentPage] = _studentInfoForm.GetStudentInfo();
        
        if(_usersSaved) return;
        
        if (users == null)
        {
            var array = new List<User>();
            for (var i = 0; i < _editedStudents.Count; i++)
            {
                // Users with an id of 0 or below are left out of what is written back. The others
                // have their classroom reference cleared before their User object is rebuilt.
                if(_editedStudents[i].User.id <=0) continue;
                _editedStudents[i].User.classroom = null;
                _editedStudents[i].UpdateUserObject();
                array.Add(_editedStudents[i].User);
            }
            Core.Game.Login.LoginController.Instance.SchoolInformation.Classrooms.FirstOrDefault(Classrooms => _currentClassroom.id == Classrooms.id).users = array.ToArray();
            // If ClassroomData has no list yet, it takes the login controller's array reference,
            // so the next line writes into that same array.
            if (ClassroomData.Instance.Classrooms == null)
            {
                ClassroomData.Instance.Classrooms = Core.Game.Login.LoginController.Instance.SchoolInformation.Classrooms;
            }
            ClassroomData.Instance.Classrooms.FirstOrDefault(Classrooms => _currentClassroom.id == Classrooms.id).users = array.ToArray();
            AccountData.SchoolInformation.Classrooms.FirstOrDefault(Classrooms => _currentClassroom.id == Classrooms.id).users = array.ToArray();
        }
        else
        {
            Core.Game.Login.LoginController.Instance.SchoolInformation.Classrooms.FirstOrDefault(Classrooms => _currentClassroom.id == Classrooms.id).users = users.ToArray();
            if (ClassroomData.Instance.Classrooms == null)
            {
                ClassroomData.Instance.Classrooms = Core.Game.Login.LoginController.Instance.SchoolInformation.Classrooms;
            }
            ClassroomData.Instance.Classrooms.FirstOrDefault(Classrooms => _currentClassroom.id == Classrooms.id).users = users.ToArray();
            AccountData.SchoolInformation.Classrooms.FirstOrDefault(Classrooms => _currentClassroom.id == Classrooms.id).users = users.ToArray();
        }
    }

}
