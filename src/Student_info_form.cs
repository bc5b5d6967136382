/*
 * Holds one student's editable data and drives the form that edits it.
 * StudentInfoForm.UpdateInformation fills the inputs and dropdowns from a StudentInfo and from the
 * school data held by LoginController. GetStudentInfo builds a new StudentInfo from what the user
 * entered, and UpdateUserObject copies those values onto the User record. A license counter
 * compares used seats with the classroom's max_users to decide whether the add button shows. Add
 * and delete clicks change that counter and raise OnStudentAdded and OnStudentRemoved. The add and
 * save buttons are enabled only while name, surname and password are all filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvviVel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using Core.Game.Login;
using Core.TranslationModule.Components;

using Random = System.Random;
using Core.Game.Entities.Others;

/// <summary>
/// Snapshot of a student's form values plus the User record they are written into. Course holds a
/// classroom name, not a course, and Level holds the course id.
/// </summary>
public class StudentInfo
{
    public string Name { get; }
    public string Surname { get; }
    public string SchoolCode { get; }
    public string Level { get; }
    public Language Language { get; }
    public Classroom Classroom { get; }
    public string Password { get; }
    public string Course { get; }
    public User User { get; }

    /// <summary>
    /// The language argument is an acronym, which GetLanguage turns into a Language with a numeric
    /// id.
    /// </summary>
    public StudentInfo(string name, string surname, string schoolCode, string level, string language, Classroom classroom, string password, string course, User user)
    {
        Name = name;
        Surname = surname;
        SchoolCode = schoolCode;
        Level = level;
        Language = GetLanguage(language);
        Classroom = classroom;
        Password = password;
        Course = course;
        User = user;
    }
    
    /// <summary>
    /// Builds a blank student for the given classroom. Text fields are empty and Course is the
    /// classroom name. The User is created with its nested objects already in place, so
    /// UpdateUserObject can fill them.
    /// </summary>
    public StudentInfo(Classroom classroom)
    {
        Name = string.Empty;
        Surname = string.Empty;
        SchoolCode = string.Empty;
        Level = string.Empty;
        Language = new Language();
        Classroom = classroom;
        Password = string.Empty;
        Course = classroom.name;
        User = new User()
        {
            educationalPlan = new EducationalPlan(),
            classroom = classroom,
            language = new Language(),
            schoolCode = new SchoolCode()
        };
    }

    /// <summary>
    /// Copies the snapshot onto User. Nested objects are touched only when they exist, but the
    /// classroom is always replaced by the school classroom named by Course.
    /// </summary>
    public void UpdateUserObject()
    {
        User.name = Name;
        User.surname = Surname;
        User.password = Password;
        if (User.educationalPlan != null)
        {
            // A null course is looked up by the selected Level. If no course matches, an empty one
            // (id "", intValue 0) is used instead.
            if(User.educationalPlan.course == null)
            {
                User.educationalPlan.course = new Course();
                User.educationalPlan.course.id = "";
                User.educationalPlan.course.translation = "";
                User.educationalPlan.course.intValue = 0;
                User.educationalPlan.course = GetCourse() ?? User.educationalPlan.course;
            }
            else
            {
                // An existing course is replaced by the school course whose id equals Level. The
                // result is null when no course matches.
                User.educationalPlan.course.id =Level;
                User.educationalPlan.course = GetCourse();
            }
        }
        if (User.language != null)
        {
            // Rebuilds the language from its acronym, so the id follows the acronym table in
            // GetLanguage.
            User.language = GetLanguage(Language.acronym);
        }
        if (User.schoolCode != null)
        {
            User.schoolCode.code = SchoolCode;    
        }
        User.classroom = GetClassroomId(Course);
    }

    /// <summary>
    /// Finds the school classroom by name and empties its users before it is attached to the User.
    /// </summary>
    private Classroom GetClassroomId(string classroomName)
    {
        var selectedClassroom = LoginController.Instance.SchoolInformation.Classrooms.FirstOrDefault(classroom => classroom.name == classroomName);
        selectedClassroom.users = Array.Empty<User>();
        return selectedClassroom;
    }
        
    /// <summary>
    /// Matches Level against the course ids in the school information and returns null when none
    /// matches.
    /// </summary>
    private Course GetCourse()
    {
        return LoginController.Instance.SchoolInformation.Courses.FirstOrDefault(course => course.id == Level);
    }

    /// <summary>
    /// Maps an acronym to an id from 1 to 4 through a fixed table. TryGetValue writes the default
    /// on a miss, so an unlisted acronym gets id 0: "FRA" gives 0 and "CAT" gives 2. A null or
    /// empty acronym is looked up as "ESP" and gets id 1, while the returned acronym keeps the
    /// value that was passed in.
    /// </summary>
    private Language GetLanguage(string acronym)
    {
        var languageIdDictionary = new Dictionary<string, int>()
        {
            { "ESP", 1 },
            { "CAT", 2 },
            { "ENG", 3 },
            { "EUS", 4 }
        };
        var language = new Language();
        language.acronym = acronym;
        if (string.IsNullOrEmpty(acronym))
        {
            acronym = "ESP";
        }

        languageIdDictionary.TryGetValue(acronym, out language.id);
        return language;
    }
}

/// <summary>
/// Unity component that shows one student's data in the roster, tracks license use and raises add
/// and remove events.
/// </summary>
public class StudentInfoForm : MonoBehaviour
{
    [SerializeField] private TMP_InputField _nameInput;
    [SerializeField] private TMP_InputField _surnameInput;
    [SerializeField] private TMP_InputField _password;
    [SerializeField] private TMP_Text _licenses;
    [SerializeField] private HorizontalScrollSnap _horizontalScrollSnap;
    [SerializeField] private TMP_Dropdown _levelDropdown;
    [SerializeField] private TMP_Dropdown _classDropdown;
    [SerializeField] private TextMeshProUGUI _classroomText;
    [SerializeField] private TMP_Dropdown _languageDropdown;
    [SerializeField] private Button _deleteStudentButton;
    [SerializeField] private GameObject _deleteConfirmationPopupObject;
    [SerializeField] private Button _addStudentButton;
    [SerializeField] private Button _saveButton;
    [SerializeField] private Button _schoolCodeInfoButton;
    [SerializeField] private TMP_Text _saveButtonText;
    [SerializeField] private AlleraAnimatedInput _nameAnimatedInput;
    [SerializeField] private AlleraAnimatedInput _surnameAnimatedInput;
    [SerializeField] private AlleraAnimatedInput _schoolCodeAnimatedInput;
    [SerializeField] private TMP_Text _schoolCode;

    /// <summary>
    /// Raised after a delete completes, carrying the student that was shown.
    /// </summary>
    public event Action<StudentInfo> OnStudentRemoved;
    public event Action OnStudentAdded;

    /// <summary>
    /// Set by UpdateInformation. Most methods read it, so they must not run before the first call.
    /// </summary>
    private StudentInfo _currentStudentInfo;

    /// <summary>
    /// Seat limit taken from the classroom's max_users, or 0 when that is unset.
    /// </summary>
    private int _maxLicenses;

    private int _usedLicenses;
    
    /// <summary>
    /// One-based page shown in the license label, or 0 when the classroom has no seats.
    /// </summary>
    private int _currentPage;

    private Color32 _enabledTextColor = new Color32(r: 25, g: 47, b: 45, a: 255);
    private Color32 _disabledTextColor = new Color32(r: 166, g: 166, b: 166, a: 255);

    /// <summary>
    /// Animator trigger hashes. Writing is used for a field that already has text, and Normal
    /// returns a field to its empty look.
    /// </summary>
    private static readonly int _writingTrigger = Animator.StringToHash(name: "Writing");
    private static readonly int _initialTrigger = Animator.StringToHash(name: "Normal");

    public string LanguageDropdownSelectedValue => _languageDropdown.options[_languageDropdown.value].text;

    /// <summary>
    /// Setting this also refreshes the save button label, so changes should go through the property
    /// rather than the field.
    /// </summary>
    private int UsedLicenses
    {
        get => _usedLicenses;
        set
        {
            _usedLicenses = value;
            UpdateButtonText(value);
        }
    }

    /// <summary>
    /// The options are rebuilt on each enable, so they follow the current school information.
    /// </summary>
    private void OnEnable()
    {
        ConfigureDropdowns();
        this._nameInput.onValueChanged.AddListener(SetInteractableButtons);
        this._surnameInput.onValueChanged.AddListener(SetInteractableButtons);
        this._password.onValueChanged.AddListener(SetInteractableButtons);
        this._horizontalScrollSnap.OnSelectionPageChangedEvent.AddListener(UpdatePageIndex);
        this._deleteStudentButton.onClick.AddListener(DeleteStudentButtonClicked);
        this._addStudentButton.onClick.AddListener(AddStudentButtonClicked);
        this._schoolCodeInfoButton.onClick.AddListener(HomeCodeButtonClicked);
    }

    private void ConfigureDropdowns()
    {
        ConfigureLevelDropdownOptions();
        ConfigureClassDropdownOptions();
        ConfigureLanguagesDropdownOptions();
    }

    private void ConfigureLevelDropdownOptions()
    {
        var optionDataList = new List<TMP_Dropdown.OptionData>();
        // Courses are sorted by intValue before the ids are de-duplicated. The level list keeps
        // that order, and a repeated id appears once, at its first position.
        var coursesOrdered = LoginController.Instance.SchoolInformation.Courses.OrderBy(course => course.intValue);
        var coursesList = coursesOrdered.Select(course => course.id).Distinct().ToList();
        for (int i = 0; i < coursesList.Count; i++)
        {
            optionDataList.Add(new TMP_Dropdown.OptionData(coursesList[i]));
        }

        _levelDropdown.options = optionDataList;
    }

    private void ConfigureClassDropdownOptions()
    {
        var optionDataList = new List<TMP_Dropdown.OptionData>();
        // Classroom names are de-duplicated, and the options keep the order of the school list.
        var classroomList = LoginController.Instance.SchoolInformation.Classrooms.Select(classroom => classroom.name).Distinct().ToList();
        for (int i = 0; i < classroomList.Count; i++)
        {
            optionDataList.Add(new TMP_Dropdown.OptionData(classroomList[i]));
        }

        _classDropdown.options = optionDataList;
    }

    /// <summary>
    /// These are the same four acronyms as the table in StudentInfo.GetLanguage. Both must change
    /// together for the ids to stay valid.
    /// </summary>
    private void ConfigureLanguagesDropdownOptions()
    {
        var optionDataList = new List<TMP_Dropdown.OptionData>();
        optionDataList.Add(new TMP_Dropdown.OptionData("ESP"));
        optionDataList.Add(new TMP_Dropdown.OptionData("CAT"));
        optionDataList.Add(new TMP_Dropdown.OptionData("ENG"));
        optionDataList.Add(new TMP_Dropdown.OptionData("EUS"));
        _languageDropdown.options = optionDataList;
    }

    private void UpdateButtonText(int value)
    {
        // Fetches the translated label for key "S5621" and inserts the used license count as its
        // first format argument.
        var translation = TextTranslator.GetCurrentLanguageValue("S5621", 0, out bool found);
        var translationWithLicences = string.Format(translation, UsedLicenses);
        _saveButtonText.SetText(translationWithLicences);
    }

    public void SetClassroomDropDownInteractable(bool interactable)
    {
        _classDropdown.interactable = interactable;
        SetClassroomTextColor(interactable);
    }

    private void SetClassroomTextColor(bool interactable)
    {
        if (interactable)
        {
            _classroomText.color = _enabledTextColor;
        }
        else
        {
            _classroomText.color = _disabledTextColor;
        }
    }

    /// <summary>
    /// Builds a new snapshot from the controls. The school code, classroom object and User come
    /// from the student being shown. The classroom dropdown text becomes the Course argument, so
    /// UpdateUserObject later resolves the classroom by that name.
    /// </summary>
    public StudentInfo GetStudentInfo()
    {
        var name = _nameInput.text;
        var surname = _surnameInput.text;
        var schoolCode = _currentStudentInfo.SchoolCode;
        var level = _levelDropdown.options[_levelDropdown.value].text;
        var language = _languageDropdown.options[_languageDropdown.value].text;
        var course = _currentStudentInfo.Classroom;
        var password = _password.text;
        var classroom = _classDropdown.options[_classDropdown.value].text;
        var user = _currentStudentInfo.User;
        return new StudentInfo(name, surname, schoolCode, level, language, course, password, classroom, user);
    }

    /// <summary>
    /// The order of steps matters. ResetValues clears the inputs and rebuilds the options first,
    /// and the student is stored before its seat limit is read. SetButtonsVisibility runs last
    /// because it reads UsedLicenses and the refilled inputs. For example, pageIndex 2 with
    /// max_users 25 shows "3/25", and max_users 0 shows "0/0".
    /// </summary>
    public void UpdateInformation(Classroom currentClassroom, StudentInfo studentInfo, int pageIndex)
    {
        ResetValues();
        _currentStudentInfo = studentInfo;
        _maxLicenses = GetMaxLicensesByClassroom();
        _currentPage = _maxLicenses == 0 ? _maxLicenses : pageIndex + 1;
        // The count comes from the classroom passed in, not from the student's own classroom.
        UsedLicenses = currentClassroom.users.Length;
        SetLicenses(_currentPage);
        if (!string.IsNullOrEmpty(studentInfo.Name))
        {
            // Only prefilled fields switch to the Writing animation. Empty fields keep the Normal
            // state set by ResetValues.
            _nameAnimatedInput.InputAnimator.SetTrigger(_writingTrigger);
            _nameInput.text = studentInfo.Name;
        }
        if (!string.IsNullOrEmpty(studentInfo.Surname))
        {
            _surnameAnimatedInput.InputAnimator.SetTrigger(_writingTrigger);
            _surnameInput.text = studentInfo.Surname;
        }
        SetSchoolCode();
        SetPassword();
        SetDropDownOptions();
        SetButtonsVisibility();
    }

    private void SetButtonsVisibility()
    {
        // Add is shown only while seats remain, and delete only while at least one seat is used.
        // With 25 of 25 seats used, add is hidden.
        _addStudentButton.gameObject.SetActive(UsedLicenses < _maxLicenses);
        _deleteStudentButton.gameObject.SetActive(UsedLicenses > 0);
        SetInteractableButtons(string.Empty);
    }

    private void SetDropDownOptions()
    {
        SetCurrentClassroom();
        SetCurrentLanguage();
        SetCurrentLevel();
    }

    /// <summary>
    /// A student without an acronym falls back to the school's language.
    /// </summary>
    private void SetCurrentLanguage()
    {
        var optionDatas = _languageDropdown.options;
        var languagesList = optionDatas.Select(option => option.text).ToList();
        if (string.IsNullOrEmpty(_currentStudentInfo.Language.acronym))
        {
            _languageDropdown.value = languagesList.IndexOf(LoginController.Instance.SchoolInformation.School.language);
        }
        else
        {
            _languageDropdown.value = languagesList.IndexOf(_currentStudentInfo.Language.acronym);
        }
    }

    /// <summary>
    /// When no level is stored, the course of the student's classroom is selected.
    /// </summary>
    private void SetDefaultLevel()
    {
        var optionDatas = _levelDropdown.options;
        var languagesList = optionDatas.Select(option => option.text).ToList();
        _levelDropdown.value = languagesList.IndexOf(_currentStudentInfo.Classroom.course);
    }
    
    private void SetCurrentLevel()
    {
        if (string.IsNullOrEmpty(_currentStudentInfo.Level))
        {
            SetDefaultLevel();
        }
        else
        {
            SetStudentLevel();
        }
    }

    private void SetStudentLevel()
    {
        var optionDatas = _levelDropdown.options;
        var languagesList = optionDatas.Select(option => option.text).ToList();
        _levelDropdown.value = languagesList.IndexOf(_currentStudentInfo.Level);
    }

    /// <summary>
    /// Course holds a classroom name. When it is empty, the student's own classroom is selected.
    /// </summary>
    private void SetCurrentClassroom()
    {
        if (string.IsNullOrEmpty(_currentStudentInfo.Course))
        {
            SetDefaultClasrrom();
        }
        else
        {
            SetStudentClassroom();
        }
    }

    private void SetStudentClassroom()
    {
        var optionDatas = _classDropdown.options;
        var classroomList = optionDatas.Select(option => option.text).ToList();
        _classDropdown.value = classroomList.IndexOf(_currentStudentInfo.Course);
    }

    private void SetDefaultClasrrom()
    {
        var optionDatas = _classDropdown.options;
        var classroomList = optionDatas.Select(option => option.text).ToList();
        _classDropdown.value = classroomList.IndexOf(_currentStudentInfo.Classroom.name);
    }

    /// <summary>
    /// A null max_users counts as zero seats.
    /// </summary>
    private int GetMaxLicensesByClassroom()
    {
        return _currentStudentInfo.Classroom.max_users.GetValueOrDefault();
    }

    private void SetLicenses(int currentPage)
    {
        _licenses.text = currentPage + "/" + _maxLicenses;
    }

    private void SetPassword()
    {
        if (!string.IsNullOrEmpty(_currentStudentInfo.Password))
        {
            _schoolCodeAnimatedInput.InputAnimator.SetTrigger(_writingTrigger);
            _password.SetTextWithoutNotify(_currentStudentInfo.Password);
        }
    }

    /// <summary>
    /// The info button shows only when the student has no school code; otherwise the code itself is
    /// displayed.
    /// </summary>
    private void SetSchoolCode()
    {
        if (string.IsNullOrEmpty(_currentStudentInfo.SchoolCode))
        {
            this._schoolCodeInfoButton.gameObject.SetActive(true);
        }
        else
        {
            this._schoolCodeInfoButton.gameObject.SetActive(false);
            this._schoolCode.SetText(string.Empty);
            this._schoolCode.SetText(_currentStudentInfo.SchoolCode);
        }
    }

    /// <summary>
    /// Shows the page number reported by the scroll snap against the seat limit.
    /// </summary>
    private void UpdatePageIndex(int currentPage)
    {
        _licenses.text = currentPage + "/" + _maxLicenses;
    }

    private void DeleteStudentButtonClicked()
    {
        _deleteConfirmationPopupObject.SetActive(true);
    }

    /// <summary>
    /// The count rises before the OnStudentAdded listeners run.
    /// </summary>
    private void AddStudentButtonClicked()
    {
        UsedLicenses++;
        OnStudentAdded?.Invoke();
    }

    /// <summary>
    /// SetTextWithoutNotify keeps the input listeners from running while the form is cleared.
    /// </summary>
    private void ResetValues()
    {
        _nameAnimatedInput.InputAnimator.SetTrigger(_initialTrigger);
        _surnameAnimatedInput.InputAnimator.SetTrigger(_initialTrigger);
        _schoolCodeAnimatedInput.InputAnimator.SetTrigger(_initialTrigger);
        _nameInput.SetTextWithoutNotify(string.Empty);
        _surnameInput.SetTextWithoutNotify(string.Empty);
        _schoolCode.SetText(string.Empty);
        _password.SetTextWithoutNotify(string.Empty);
        ConfigureLevelDropdownOptions();
        ConfigureClassDropdownOptions();
        ConfigureLanguagesDropdownOptions();
    }

    private void HomeCodeButtonClicked()
    {
        LoginController.Instance.MessagePanel.ShowTranslatorMessage("S5160");
    }

    /// <summary>
    /// A User id of 0 or less marks a student that was never stored on the server, so it is removed
    /// locally without a request.
    /// </summary>
    public void ConfirmDeleteStudent()
    {
        if(_currentStudentInfo.User.id <= 0)
        {
            DeleteStudentCallback();
            return;
        }
        GameRequestsController.StudentsRequests.DeleteStudent(_currentStudentInfo.User, DeleteStudentCallback);
    }

    /// <summary>
    /// Runs after the server delete, or directly for an unsaved student. It frees a seat, closes
    /// the popup and notifies listeners.
    /// </summary>
    private void DeleteStudentCallback()
    {
        UsedLicenses--;
        _deleteConfirmationPopupObject.SetActive(false);
        OnStudentRemoved?.Invoke(_currentStudentInfo);
    }

    /// <summary>
    /// The string argument exists only to match onValueChanged. Both buttons read the three inputs
    /// directly.
    /// </summary>
    private void SetInteractableButtons(string arg0)
    {
        SetAddStudentButton();
        SetSaveButton();
    }

    private void SetAddStudentButton()
    {
        if (!string.IsNullOrEmpty(this._nameInput.text) && 
            !string.IsNullOrEmpty(this._surnameInput.text) && 
            !string.IsNullOrEmpty(this._password.text))
        {
            this._addStudentButton.interactable = true;
        }
        else
        {
            this._addStudentButton.interactable = false;
        }
    }
    
    private void SetSaveButton()
    {
        if (!string.IsNullOrEmpty(this._nameInput.text) && 
            !string.IsNullOrEmpty(this._surnameInput.text) && 
            !string.IsNullOrEmpty(this._password.text))
        {
            this._saveButton.interactable = true;
        }
        else
        {
            this._saveButton.interactable = false;
        }
    }

    public void CancelDeleteStudent()
    {
        _deleteConfirmationPopupObject.SetActive(false);
    }

    public string GetClassroomName()
    {
        // This is the same value GetStudentInfo passes as Course.
        return _classDropdown.options[_classDropdown.value].text;
    }

    /// <summary>
    /// Detaches the click and page listeners, then clears the inputs without firing change events.
    /// </summary>
    private void OnDisable()
    {
        this._horizontalScrollSnap.OnSelectionPageChangedEvent.RemoveListener(UpdatePageIndex);
        this._deleteStudentButton.onClick.RemoveListener(DeleteStudentButtonClicked);
        this._addStudentButton.onClick.RemoveListener(AddStudentButtonClicked);
        this._schoolCodeInfoButton.onClick.RemoveListener(HomeCodeButtonClicked);
        _nameInput.SetTextWithoutNotify(string.Empty);
        _surnameInput.SetTextWithoutNotify(string.Empty);
        _schoolCode.SetText(string.Empty);
        _password.SetTextWithoutNotify(string.Empty);
    }
}
