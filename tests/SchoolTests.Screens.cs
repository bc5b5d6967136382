using System.Linq;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.Login;
using Core.Game.Login.Others;
using Core.Game.Login.Screens;
using Core.TranslationModule.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The school students screen as the login scene's settings open it; the school's account, its codes and its students registered.</summary>
public partial class SchoolTests
{
    [Fact]
    public void Settings_list_the_classrooms_by_course_a_classroom_opens_its_students_and_back_returns()
    {
        LanguageManager.CurrentLanguage = SystemLanguage.English;
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(new[]
        {
            new TextTranslatorEntity { id = "S5600", engTraduction = "in use" },
            new TextTranslatorEntity { id = "1EP", engTraduction = "First" },
            new TextTranslatorEntity { id = "count", engTraduction = "{0} of {1}" },
        }, new TextTranslatorComposedEntity[0]);
        var unnamed = new Classroom { id = 5, name = "", course = "1EP", icon = -1, max_users = 12, teachers = new[] { Rosa }, users = new User[0] };
        SignedInSchool(FirstA(Pupil(30, "Pau")), unnamed);
        var login = LoginScene(screen =>
            {
                if (!(screen is LoginSchoolStudentsScreen)) return;
                new GameObject("SoundManager").AddComponent<SoundManager>();
                Set(screen, "_courseContainerTemplate", Prefab<StudentCourseContainer>(screen.transform, r =>
                {
                    Set(r, "_licensesCountKey", "count");
                    Set(r, "_classroomTemplate", Prefab<ClassroomContainer>(r.transform));
                }));
            },
            (LoginController.LoginScreens.school_settings, typeof(LoginScreenSettings)),
            (LoginController.LoginScreens.school_students, typeof(LoginSchoolStudentsScreen)),
            (LoginController.LoginScreens.school_add_user, typeof(StudentsPageController)));
        var screen = Screen<LoginSchoolStudentsScreen>(login);
        ClassroomContainer[] Tiles() => screen.GetComponentsInChildren<ClassroomContainer>().Where(c => c.gameObject.activeSelf).ToArray();

        Screen<LoginScreenSettings>(login).GoEditStudents();
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_students), 30));
        Assert.Equal(new[] { 5, 7 }, Tiles().Select(t => t.AttachedClassroom.id));
        var row = screen.GetComponentsInChildren<StudentCourseContainer>().Single(r => r.gameObject.activeSelf);
        Assert.Equal("First - in use 22 of 25", Get<TextMeshProUGUI>(row, "_courseField").text);
        Assert.False(Get<Contents.UI.UtilsUI.JalleViaButton>(screen, "_submitButton").Interactable); // a classroom still unnamed

        Tiles()[1].GoToAddUser();
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_add_user), 30));
        var page = Screen<StudentsPageController>(login);
        page.UpdatePageInfo(); // the scene's event on showing the page
        Assert.Equal("Pau", Get<TMP_InputField>(Get<StudentInfoForm>(page, "_studentInfoForm"), "_nameInput").text);

        login.BackButton.onClick.Invoke();
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_students), 30));
        Runtime.RunFrames(1);
        Assert.Equal(new[] { 5, 7 }, Tiles().Select(t => t.AttachedClassroom.id)); // listed anew, once
    }

    private static bool SceneIs(string name) => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == name;

    [Fact]
    public void A_school_confirming_its_classes_gets_its_activation_codes_mailed()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau")));
        var login = LoginScene(null, (LoginController.LoginScreens.school_classConfirmed, typeof(LoginSchoolCodeConfirmed)));
        var screen = Screen<LoginSchoolCodeConfirmed>(login);
        Assert.Equal("10", Get<TextMeshProUGUI>(screen, "_students").text);
        Get<Slider>(screen, "_acceptSlider").value = 1;

        screen.SendReportsConditioned();

        Assert.True(Runtime.RunUntil(() => SceneIs("AppStartLoadingAllera"), 30));
        Assert.Equal(("school@example.com", "activation codes ABC123,XYZ789"), Backend.SignInData.Current.SentMails.Single());
        Assert.True(Backend.SignInData.Current.ReportsMails[2]);
    }

    [Fact]
    public void A_school_edits_its_name_and_password()
    {
        SignedInSchool();
        AccountData.Account = new AccountData.AccountInfo { username = "school@example.com", password = "school1234" }; // as its sign-in leaves it
        new GameObject("SoundManager").AddComponent<SoundManager>(); // the button's click sound
        var login = LoginScene(null, (LoginController.LoginScreens.school_settings, typeof(LoginScreenController)),
            (LoginController.LoginScreens.school_account_edit, typeof(LoginScreenAccountEdit)));
        login.GoToScreen(LoginController.LoginScreens.school_account_edit);
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_account_edit), 30));
        var screen = Screen<LoginScreenAccountEdit>(login);
        Assert.Equal("school@example.com", Get<TMP_InputField>(screen, "_emailField").text);
        Get<TMP_InputField>(screen, "_nameField").text = "Escola Vella";
        Get<TMP_InputField>(screen, "_currentPasswordField").text = "vella5678";
        Get<TMP_InputField>(screen, "_newPasswordField").text = "vella5678";

        Get<Contents.UI.UtilsUI.JalleViaButton>(screen, "_mainButton").AttachedButton.onClick.Invoke();

        Assert.True(Runtime.RunUntil(() => login.MessagePanel.IsShown, 30));
        var account = Backend.Server.Data.FindAccount("school@example.com");
        Assert.Equal(("Escola Vella", "vella5678"), (account.name, account.password));
        Assert.Equal("Escola Vella", AccountData.SchoolInformation.School.name);
        Get<Button>(login.MessagePanel, "_okButton").onClick.Invoke();
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_settings), 30));

        // A name change with both password fields left empty keeps the stored password.
        login.GoToScreen(LoginController.LoginScreens.school_account_edit);
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_account_edit), 30));
        Get<TMP_InputField>(screen, "_nameField").text = "Escola Nova";
        Get<Contents.UI.UtilsUI.JalleViaButton>(screen, "_mainButton").AttachedButton.onClick.Invoke();

        Assert.True(Runtime.RunUntil(() => login.MessagePanel.IsShown, 30));
        Assert.Equal(("Escola Nova", "vella5678"), (account.name, account.password));
        Assert.Equal("vella5678", Utils.EncryptedPlayerPrefs.GetString("password"));
    }

    /// <summary>A row of the students register as its prefab holds it: number, name, surname, code (in its box), and the parts after.</summary>
    private static GameObject StudentRow(Transform parent)
    {
        GameObject Part(Transform under, string name)
        {
            var part = new GameObject(name, typeof(RectTransform));
            part.transform.SetParent(under, false);
            return part;
        }
        TMP_InputField Field(Transform under)
        {
            var box = Part(under, "Box");
            box.AddComponent<Image>();
            var field = Part(box.transform, "Input").AddComponent<TMP_InputField>();
            field.placeholder = Part(field.transform, "Placeholder").AddComponent<TextMeshProUGUI>();
            return field;
        }
        var row = Part(parent, "Row");
        row.SetActive(false);
        Part(row.transform, "Number").AddComponent<TextMeshProUGUI>();
        Field(Part(row.transform, "Name").transform);
        Field(Part(row.transform, "Surname").transform);
        var code = Part(row.transform, "Code");
        Part(code.transform, "Label");
        Field(Part(code.transform, "Holder").transform);
        Part(row.transform, "Delete");
        Part(row.transform, "New");
        return row;
    }

    [Fact]
    public void Students_registered_on_a_classroom_take_its_free_licences()
    {
        SignedInSchool(FirstA(Pupil(30, "Pau")));
        Backend.SignInData.Current.LicencesByCourse["1EP"] = 1;
        var tile = new GameObject("1A").AddComponent<AbstractClassRoomContainer>();
        tile.AttachedClassroom = AccountData.SchoolInformation.Classrooms[0];
        AccountData.SchoolInformation.EditingClassroom = tile; // the classroom chosen on the classes screen
        var login = LoginScene(screen =>
            {
                if (!(screen is LoginSchoolStudentsRegister)) return;
                var rows = new GameObject("Rows", typeof(RectTransform)).transform;
                rows.SetParent(screen.transform, false);
                foreach (var name in new[] { "Add", "Space", "End" }) new GameObject(name).transform.SetParent(rows, false);
                Set(screen, "_studentMainParent", rows);
                Set(screen, "_studentRowTemplate", StudentRow(screen.transform));
            },
            (LoginController.LoginScreens.school_classes, typeof(LoginScreenController)),
            (LoginController.LoginScreens.school_studentRegister, typeof(LoginSchoolStudentsRegister)));
        login.GoToScreen(LoginController.LoginScreens.school_studentRegister);
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_studentRegister), 30));
        var screen = Screen<LoginSchoolStudentsRegister>(login);

        screen.AddNewStudent();
        var fields = screen.GetComponentsInChildren<TMP_InputField>().Skip(3).ToArray(); // the new row's
        fields[0].text = "Aina";
        fields[1].text = "Roca";
        fields[2].text = "5678";
        screen.SendRequest(); // the register button

        Assert.True(Runtime.RunUntil(() => login.MessagePanel.IsShown, 30));
        Assert.Equal(Utils.MessagePanelScreen.MessageType.valid, login.MessagePanel.CurrentType);
        var stored = Backend.SignInData.Current.Classrooms.Single()["users"];
        Assert.Equal(new[] { "Pau", "Aina" }, stored.Select(u => (string)u["name"]));
        Assert.Equal(0, Backend.SignInData.Current.LicencesByCourse["1EP"]);
        Assert.Equal((int)stored[1]["id"], tile.AttachedClassroom.users[1].id);
        Get<Button>(login.MessagePanel, "_okButton").onClick.Invoke();
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_classes), 30));

        // Removing the first student's row keeps the other student's own account.
        int aina = (int)stored[1]["id"];
        login.GoToScreen(LoginController.LoginScreens.school_studentRegister);
        Assert.True(Runtime.RunUntil(() => Shows(login, LoginController.LoginScreens.school_studentRegister), 30));
        var rows = (System.Collections.IList)Get<object>(screen, "_students");
        screen.RemoveStudent(Get<GameObject>(rows[0], "_rowElement"));
        screen.SendRequest();

        Assert.True(Runtime.RunUntil(() => login.MessagePanel.IsShown, 30));
        stored = Backend.SignInData.Current.Classrooms.Single()["users"];
        Assert.Equal(new[] { ("Aina", aina) }, stored.Select(u => ((string)u["name"], (int)u["id"])));
        Assert.Equal(1, Backend.SignInData.Current.LicencesByCourse["1EP"]);
    }
}
