using System.Linq;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.Login;
using Core.Game.Login.Others;
using Core.Game.Login.Screens;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The students page of a classroom: each student's info form, paged, edited and saved to the back end.</summary>
public partial class SchoolTests
{
    /// <summary>The classroom tile's students button, and the page as the scene's event on showing it fills it.</summary>
    private static StudentInfoForm StudentsPage(LoginController login, out StudentsPageController page)
    {
        Tile(login).GoToAddUser();
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_add_user), 30));
        page = Screen<StudentsPageController>(login);
        page.UpdatePageInfo();
        return Get<StudentInfoForm>(page, "_studentInfoForm");
    }

    private static ClassroomContainer Tile(LoginController login, string name) =>
        Screen<LoginSchoolClassesScreen>(login).GetComponentsInChildren<ClassroomContainer>().Single(c => c.gameObject.activeSelf && c.AttachedClassroom.name == name);

    private static void Click(Button button)
    {
        Assert.True(button.gameObject.activeSelf && button.interactable);
        button.onClick.Invoke();
    }

    private static void Choose(TMP_Dropdown dropdown, string option) => dropdown.value = dropdown.options.FindIndex(o => o.text == option);

    [Fact]
    public void Students_are_paged_edited_and_saved_together()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau"), Pupil(31, "Aina")));
        var login = ClassesScene();
        var form = StudentsPage(login, out var page);
        Assert.Equal("Pau", Get<TMP_InputField>(form, "_nameInput").text);
        Assert.Equal("1/10", Get<TMP_Text>(form, "_licenses").text);
        Assert.Equal("CAT", form.LanguageDropdownSelectedValue);
        Assert.False(Get<Button>(page, "_backButton").gameObject.activeSelf);

        Get<TMP_InputField>(form, "_surnameInput").text = "Puig";
        Click(Get<Button>(page, "_nextButton"));
        Assert.Equal("Aina", Get<TMP_InputField>(form, "_nameInput").text);
        Assert.Equal("2/10", Get<TMP_Text>(form, "_licenses").text);
        Assert.False(Get<Button>(page, "_nextButton").gameObject.activeSelf);
        Choose(Get<TMP_Dropdown>(form, "_languageDropdown"), "ENG");
        Click(Get<Button>(page, "_saveButton"));

        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_classes), 30));
        var stored = Backend.SignInData.Current.Classrooms.Single()["users"];
        Assert.Equal(new[] { "Puig", "Gil" }, stored.Select(u => (string)u["surname"]));
        Assert.Equal(new[] { "CAT", "ENG" }, stored.Select(u => (string)u["language"]["acronym"]));
        Assert.Equal(3, (int)stored[1]["language"]["id"]);
        Assert.Empty(Backend.SignInData.Current.LicencesByCourse);
        Assert.Equal("Puig", AccountData.SchoolInformation.Classrooms.Single().users[0].surname);
    }

    [Fact]
    public void A_student_added_with_the_form_is_refused_without_a_free_licence_and_takes_one_the_school_was_given()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau")));
        var login = ClassesScene();
        var form = StudentsPage(login, out var page);

        Click(Get<Button>(form, "_addStudentButton"));
        Assert.Equal("", Get<TMP_InputField>(form, "_nameInput").text);
        Assert.Equal("2/10", Get<TMP_Text>(form, "_licenses").text);
        Assert.False(Get<TMP_Dropdown>(form, "_classDropdown").interactable); // a student not stored stays in this classroom
        Assert.True(Get<Button>(page, "_backButton").gameObject.activeSelf);
        Assert.False(Get<Button>(form, "_addStudentButton").interactable);
        Get<TMP_InputField>(form, "_nameInput").text = "Aina";
        Get<TMP_InputField>(form, "_surnameInput").text = "Roca";
        Get<TMP_InputField>(form, "_password").text = "5678";
        Click(Get<Button>(form, "_saveButton"));
        Get<Button>(page, "_saveButton").onClick.Invoke(); // the same button in the scene
        Runtime.RunSeconds(2); // the back end refuses: the school has no licences
        Assert.True(Shows(login, LoginController.LoginScreens.school_add_user));
        Assert.Single(Backend.SignInData.Current.Classrooms.Single()["users"]);

        Backend.SignInData.Current.LicencesByCourse["1EP"] = 25;
        Get<Button>(page, "_saveButton").onClick.Invoke();

        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_classes), 30));
        var stored = Backend.SignInData.Current.Classrooms.Single()["users"];
        Assert.Equal(new[] { "Pau", "Aina" }, stored.Select(u => (string)u["name"]));
        Assert.Equal("1EP", (string)stored[1]["educationalPlan"]["course"]["id"]);
        Assert.Equal(24, Backend.SignInData.Current.LicencesByCourse["1EP"]);
        Assert.Equal((int)stored[1]["id"], AccountData.SchoolInformation.Classrooms.Single().users[1].id);
    }

    [Fact]
    public void A_student_moved_to_another_classroom_is_stored_there()
    {
        var firstB = new Classroom { id = 8, name = "1B", course = "1EP", icon = 1, max_users = 10, teachers = new[] { Rosa }, users = new User[0] };
        SignedInSchool(FirstA(Pupil(30, "Pau"), Pupil(31, "Aina")), firstB);
        LoginSchoolStudentsRegister.SelectedStudent = AccountData.SchoolInformation.Classrooms[0].users[1];
        var login = ClassesScene();
        Tile(login, "1A").GoToAddUser();
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_add_user), 30));
        var page = Screen<StudentsPageController>(login);
        page.UpdatePageInfo();
        var form = Get<StudentInfoForm>(page, "_studentInfoForm");
        var classes = Get<TMP_Dropdown>(form, "_classDropdown");
        Assert.Equal("Aina", Get<TMP_InputField>(form, "_nameInput").text);
        Assert.True(classes.interactable);

        Choose(classes, "1B");
        Click(Get<Button>(page, "_saveButton"));

        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_classes), 30));
        var stored = Backend.SignInData.Current.Classrooms;
        Assert.Equal(new[] { "Pau" }, stored[0]["users"].Select(u => (string)u["name"]));
        Assert.Equal(new[] { "Aina" }, stored[1]["users"].Select(u => (string)u["name"]));
        Assert.Equal(0, Backend.SignInData.Current.LicencesByCourse["1EP"]);
        Assert.Equal("Aina", AccountData.SchoolInformation.Classrooms[1].users.Single().name);
    }

    [Fact]
    public void Students_are_saved_after_a_new_classroom_without_students()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau")));
        var login = ClassesScene();
        var classes = Screen<LoginSchoolClassesScreen>(login);
        classes.OnAddNewClassroomClick(classes.GetComponentsInChildren<EmptyClassroomContainer>().Single(c => c.gameObject.activeSelf));
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_registerNewClass), 30));
        var add = Screen<LoginSchoolAddNewClass>(login);
        Get<TMP_InputField>(add, "_className").text = "1B";
        AddRosa(add);
        Get<Contents.UI.UtilsUI.JalleViaButton>(add, "_submitButton").AttachedButton.onClick.Invoke();
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_classes), 30));

        Tile(login, "1A").GoToAddUser();
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_add_user), 30));
        var page = Screen<StudentsPageController>(login);
        page.UpdatePageInfo();
        Get<TMP_InputField>(Get<StudentInfoForm>(page, "_studentInfoForm"), "_nameInput").text = "Pol";
        Click(Get<Button>(page, "_saveButton"));

        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_classes), 30));
        Assert.Equal("Pol", (string)Backend.SignInData.Current.Classrooms[0]["users"][0]["name"]);
        Assert.Empty(ClassroomData.Instance.Classrooms[1].users);
    }

    [Fact]
    public void A_student_without_a_school_code_offers_what_the_code_is()
    {
        var coded = Pupil(31, "Aina");
        coded.schoolCode = new SchoolCode { code = "QWE456" };
        SignedInSchool(FirstA(Pupil(30, "Pau"), coded));
        var login = ClassesScene();
        var form = StudentsPage(login, out var page);
        var info = Get<Button>(form, "_schoolCodeInfoButton");

        Click(info);
        Assert.True(login.MessagePanel.IsShown);
        Click(Get<Button>(page, "_nextButton"));
        Assert.False(info.gameObject.activeSelf);
        Assert.Equal("QWE456", Get<TMP_Text>(form, "_schoolCode").text);
    }

    [Fact]
    public void A_student_without_a_password_cannot_be_saved()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau")));
        var login = ClassesScene();
        var form = StudentsPage(login, out _);
        Assert.True(Get<Button>(form, "_saveButton").interactable);

        Get<TMP_InputField>(form, "_password").text = "";

        Assert.False(Get<Button>(form, "_saveButton").interactable);
        Assert.False(Get<Button>(form, "_addStudentButton").interactable);
    }

    [Fact]
    public void A_new_student_deleted_before_saving_goes_without_a_request()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau")));
        var login = ClassesScene();
        var form = StudentsPage(login, out var page);
        Click(Get<Button>(form, "_addStudentButton"));
        Get<TMP_InputField>(form, "_nameInput").text = "Aina";

        Click(Get<Button>(form, "_deleteStudentButton"));
        form.ConfirmDeleteStudent();

        Assert.False(Get<GameObject>(form, "_deleteConfirmationPopupObject").activeSelf);
        Assert.Equal("Pau", Get<TMP_InputField>(form, "_nameInput").text);
        Assert.Equal("1/10", Get<TMP_Text>(form, "_licenses").text);
        Assert.False(Get<Button>(page, "_nextButton").gameObject.activeSelf);
        Runtime.RunFrames(10);
        Assert.Single(Backend.SignInData.Current.Classrooms.Single()["users"]);
    }

    [Fact]
    public void Leaving_the_students_page_unsaved_keeps_the_edits_here_and_drops_new_students()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau")));
        var login = ClassesScene();
        var form = StudentsPage(login, out _);
        Get<TMP_InputField>(form, "_nameInput").text = "Pol";
        Click(Get<Button>(form, "_addStudentButton"));

        login.BackButton.onClick.Invoke();

        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_classes), 30));
        Assert.Equal(new[] { "Pol" }, AccountData.SchoolInformation.Classrooms.Single().users.Select(u => u.name));
        Assert.Equal("Pau", (string)Backend.SignInData.Current.Classrooms.Single()["users"][0]["name"]);
    }

    /// <summary>The login scene as home loads it on its students screen, gone through to the chosen classroom's students page.</summary>
    private static LoginController StudentsPageFromHome(out StudentsPageController page)
    {
        var login = LoginScene(screen =>
            {
                if (!(screen is LoginSchoolStudentsScreen)) return;
                new GameObject("SoundManager").AddComponent<SoundManager>();
                Set(screen, "_courseContainerTemplate", Prefab<StudentCourseContainer>(screen.transform,
                    r => Set(r, "_classroomTemplate", Prefab<ClassroomContainer>(r.transform, c => c.gameObject.AddComponent<Button>()))));
            },
            (LoginController.LoginScreens.school_students, typeof(LoginSchoolStudentsScreen)),
            (LoginController.LoginScreens.school_add_user, typeof(StudentsPageController)));
        var tile = Screen<LoginSchoolStudentsScreen>(login).GetComponentsInChildren<ClassroomContainer>().Single(c => c.gameObject.activeSelf);
        tile.GetComponent<Button>().onClick.AddListener(tile.GoToAddUser); // the tile's button in the scene

        Get<Contents.UI.Others.TransitionPanelController>(Screen<LoginSchoolStudentsScreen>(login), "_transitionPanelController").OnAnimationEnd();
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_add_user), 30));
        page = Screen<StudentsPageController>(login);
        return login;
    }

    [Fact]
    public void The_student_chosen_at_home_is_opened_edited_and_home_comes_back()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau"), Pupil(31, "Aina")));
        // As the home's students button leaves it before loading the login scene on its students screen.
        LoginSchoolStudentsRegister.SelectedClassroom = AccountData.SchoolInformation.Classrooms[0];
        LoginSchoolStudentsRegister.SelectedStudent = AccountData.SchoolInformation.Classrooms[0].users[1];
        LoginSchoolStudentsRegister.FromHome = true;
        var login = StudentsPageFromHome(out var page);
        page.UpdatePageInfo(); // the scene's event on showing the page
        var form = Get<StudentInfoForm>(page, "_studentInfoForm");
        Assert.Equal("Aina", Get<TMP_InputField>(form, "_nameInput").text);
        Get<TMP_InputField>(form, "_nameInput").text = "Ona";
        Click(Get<Button>(page, "_saveButton"));

        Assert.True(Runtime.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Home", 30));
        Assert.False(LoginSchoolStudentsRegister.FromHome);
        Assert.Equal(new[] { "Pau", "Ona" }, Backend.SignInData.Current.Classrooms.Single()["users"].Select(u => (string)u["name"]));
    }

    [Fact]
    public void A_student_added_from_home_opens_on_a_blank_page_after_the_others()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau")));
        Backend.SignInData.Current.LicencesByCourse["1EP"] = 25;
        LoginSchoolStudentsRegister.SelectedClassroom = AccountData.SchoolInformation.Classrooms[0];
        LoginSchoolStudentsRegister.NewStudent = true;
        LoginSchoolStudentsRegister.FromHome = true;

        var login = StudentsPageFromHome(out var page);

        var form = Get<StudentInfoForm>(page, "_studentInfoForm");
        Assert.Equal("", Get<TMP_InputField>(form, "_nameInput").text);
        Assert.Equal("2/10", Get<TMP_Text>(form, "_licenses").text);
        Assert.True(Get<Button>(page, "_backButton").gameObject.activeSelf);
        Get<TMP_InputField>(form, "_nameInput").text = "Aina";
        Get<TMP_InputField>(form, "_surnameInput").text = "Roca";
        Get<TMP_InputField>(form, "_password").text = "5678";
        Click(Get<Button>(page, "_saveButton"));

        Assert.True(Runtime.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Home", 30));
        Assert.Equal(new[] { "Pau", "Aina" }, Backend.SignInData.Current.Classrooms.Single()["users"].Select(u => (string)u["name"]));
        Assert.Equal(24, Backend.SignInData.Current.LicencesByCourse["1EP"]);
    }

    [Fact]
    public void A_student_the_back_end_refuses_to_delete_stays_on_the_page()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau"), Pupil(31, "Aina")));
        var login = ClassesScene();
        var form = StudentsPage(login, out var page);
        RequestsController.Token = "expired"; // the session ended meanwhile

        Click(Get<Button>(form, "_deleteStudentButton"));
        form.ConfirmDeleteStudent();
        Runtime.RunSeconds(2);

        Assert.Equal("Pau", Get<TMP_InputField>(form, "_nameInput").text);
        Assert.True(Get<Button>(page, "_nextButton").gameObject.activeSelf);
        Assert.Equal(2, Backend.SignInData.Current.Classrooms.Single()["users"].Count());
        Assert.Empty(Backend.SignInData.Current.LicencesByCourse);
    }

    [Fact]
    public void A_students_menu_entry_shows_the_initials_and_whether_it_is_chosen()
    {
        var entry = (StudentsMenuElement)BuildOf(typeof(StudentsMenuElement), null, 1);
        Set(entry, "_imageColorSelected", new Color32(255, 200, 0, 255));
        Set(entry, "_textColorSeleced", new Color32(0, 0, 0, 255));
        Set(entry, "_imageColorDeselected", new Color32(200, 200, 200, 255));
        Set(entry, "_textColorDeselected", new Color32(90, 90, 90, 255));
        var classroom = FirstA(Pupil(30, "Pau"));

        entry.Init(new StudentInfo("Pau", "Gil", "", "1EP", "CAT", classroom, "1234", "1A", classroom.users[0]));
        entry.ItemSelected();

        Assert.Equal("PG", Get<TextMeshProUGUI>(entry, "_targetText").text);
        Assert.Equal((Color)new Color32(255, 200, 0, 255), Get<Image>(entry, "_targetImage").color);
        entry.ItemDeselected();
        Assert.Equal((Color)new Color32(90, 90, 90, 255), Get<TextMeshProUGUI>(entry, "_targetText").color);

        // A blank student, as added from the form, has no initials yet.
        entry.Init(new StudentInfo(classroom));
        Assert.Equal("", Get<TextMeshProUGUI>(entry, "_targetText").text);
    }
}
