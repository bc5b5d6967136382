using System.Linq;
using Core.Game.Entities.UserManagement;
using Core.Game.Login;
using Core.Game.Login.Others;
using Core.Game.Login.Screens;
using Core.TranslationModule.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The school students screen as the login scene's settings open it.</summary>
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
}
