/*
 * Tints the attached Image on every frame from the shared school code flag: white on the school
 * code path, otherwise the colour (24, 198, 172).
 */
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Others;
using MyBox;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using SceneLoader = Core.Others.SceneLoader;

public class LoginBackButton : MonoBehaviour
{
    private readonly Color32 SCHOOL_PATH_COLOR = Color.white;
    private readonly Color32 HOUSE_PATH_COLOR = new Color32(24, 198, 172, 255);
    
    private Image _image;
    
    private void Awake()
    {
        _image = GetComponent<Image>();
    }

    private void Update()
    {
        // Reading the flag each frame keeps the colour in step with changes made by other screens,
        // without any event.
        _image.color = AlleraLoginData.SchoolCodeOption ? SCHOOL_PATH_COLOR : HOUSE_PATH_COLOR;
    }
}
