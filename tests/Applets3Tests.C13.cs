/*
 * Builds two brick widgets for a C13 applet test, one showing the target model and one empty copy,
 * then two 2x2 target models and a helper that places a brick as the player would. The test gives
 * C13 a single pack of two statements, each with one correct model, and runs one frame. A blue
 * brick on the left is submitted and rejected, which moves the step to help and sets the views
 * animator's "Movement" bool. The trash button empties the copy, a red brick is accepted, and
 * ending the expression loads the second model, resetting the step, the bool and the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Contents.AppletControllers.C40;
using Contents.Widgets.CityBuilder;
using Contents.Widgets.CityBuilder.MainCamera;
using Contents.Widgets.CityBuilder.MiniMap;
using Contents.Widgets.CityBuilder.Options;
using Contents.Widgets.CityBuilder.ViewSidebar;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// C13: the brick model is copied, in colour, into an empty builder of the same size.
public partial class Applets3Tests
{
    /// <summary>
    /// The rotator is a separate child of parent and turns only the target it is given; the camera
    /// and the minimap each get their own.
    /// </summary>
    private static LerpRotation Rotator(Transform parent, Transform target)
    {
        var rotator = Make<LerpRotation>("rotator", parent);
        Set(rotator, "_target", target);
        return rotator;
    }

    /// <summary>A renderer on its own child, with a material.</summary>
    private static Renderer Mesh(string name, Transform parent)
    {
        var renderer = Make<MeshRenderer>(name, parent);
        renderer.material = new Material(Shader.Find("Standard"));
        return renderer;
    }

    /// <summary>
    /// Both materials use the Standard shader, so in this test the set-ups differ only in the
    /// colour value they carry.
    /// </summary>
    private static BrickColorSetUp Colour(BrickColoursOptions colour)
    {
        var setUp = ScriptableObject.CreateInstance<BrickColorSetUp>();
        Set(setUp, "_solid", new Material(Shader.Find("Standard")));
        Set(setUp, "_transparent", new Material(Shader.Find("Standard")));
        Set(setUp, "_color", colour);
        return setUp;
    }

    /// <summary>
    /// The bricks widget as its scene holds it: camera, minimap, views sidebar, options, a build bar
    /// with a red and a blue builder, and a 2x2 grid prefab of two cubes above two cells.
    /// </summary>
    private static Installer Bricks(string name, Vector3 place)
    {
        // The object starts inactive so every reference below is in place before its components
        // wake up at go.SetActive(true) at the end.
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        go.transform.position = place;
        var root = go.transform;
        // The installer is what C13 receives, and every part built below is handed to one of its
        // fields.
        var installer = go.AddComponent<Installer>();

        var camera = Make<CityBuilderCamera>("camera", root);
        Set(camera, "_transform", camera.transform);
        Set(camera, "_mainCamera", Make<Camera>("main camera", camera.transform));
        Set(camera, "_lerpRotator", Rotator(root, camera.transform));
        Set(installer, "_mainCameraController", camera);

        var minimap = Make<Minimap>("minimap", root);
        var cube = Make<MinimapCube>("minimap cube", root);
        Set(cube, "_sides", new MinimapCubeSide[0]);
        var arrows = Make<ArrowsController>("arrows", root);
        Set(arrows, "_arrowsContainer", new Arrow[0]);
        Set(minimap, "_minimap3dCube", cube);
        Set(minimap, "_arrowManager", arrows);
        Set(minimap, "_clicker", Make<MinimapItemClicker>("minimap clicker", root));
        Set(minimap, "_minimapCamController", Make<Transform>("minimap camera", root));
        Set(minimap, "_lerpRotator", Rotator(root, minimap.transform));
        Set(installer, "_minimap", minimap);

        var render = Make<Model3DRender>("render", root);
        Set(render, "_clicker", Make<MinimapItemClicker>("render clicker", root));
        Set(installer, "_3DRender", render);
        Set(installer, "_optionsBar", Make<OptionsBar>("options", root));
        Set(installer, "_gridsParent", Make<Transform>("grids", root));

        // The views sidebar renders the front, profile and top views, cycling red, yellow and top.
        var sidebar = Make<ViewsSidebar>("views", root);
        var viewRenderer = Make<ViewRenderer>("view renderer", root);
        Set(viewRenderer, "_camera", Make<Camera>("view camera", viewRenderer.transform));
        Set(sidebar, "_viewRenderer", viewRenderer);
        foreach (var view in new[] { "_profileRender", "_frontRender", "_topRender" })
        {
            var viewRender = Make<ViewRender>(view, root);
            var image = Make<RawImage>("image", viewRender.transform);
            image.texture = new RenderTexture(8, 8, 0);
            Set(viewRender, "_image", image);
            Set(sidebar, view, viewRender);
        }
        Set(sidebar, "_profileSwapBtnImage", Make<Image>("profile swap", root));
        Set(sidebar, "_frontSwapBtnImage", Make<Image>("front swap", root));
        // Each view side gets its own ModelViewCameraSetup asset, in the order red, yellow, top.
        var setups = new[] { ModelViews.Red, ModelViews.Yellow, ModelViews.Top }.Select(view =>
        {
            var setup = ScriptableObject.CreateInstance<ModelViewCameraSetup>();
            Set(setup, "_viewSide", view);
            return setup;
        }).ToArray();
        // Links the set-ups into a ring through (i + 1) % 3: red to yellow, yellow to top, and top
        // (i = 2) back to red at index 0.
        for (int i = 0; i < setups.Length; i++)
            Set(setups[i], "_nextCameraView", setups[(i + 1) % setups.Length]);
        Set(sidebar, "_cameraViewsSetups", setups);
        Set(installer, "_viewsSidebar", sidebar);

        // Prefabs are kept under an inactive holder: their copies wake up where they are put.
        var prefabs = new GameObject("prefabs").transform;
        prefabs.gameObject.SetActive(false);
        prefabs.SetParent(root);

        var bar = Make<BuildBar>("build bar", root);
        // The builder prefab sits under the inactive holder, so only the copies the build bar
        // makes are active.
        var builder = Make<Builder>("builder", prefabs);
        foreach (var image in new[] { "_background", "_cube", "_lockImg" })
            Set(builder, image, Make<Image>(image, builder.transform));
        Set(bar, "_builderPrefab", builder);
        var moke = Make<MokeBrick>("moke brick", root);
        Set(moke, "_mokeBrickCameraController", Make<Transform>("moke camera", root));
        Set(moke, "_renderer", Mesh("moke renderer", moke.transform));
        Set(bar, "_cubeMokeRender", moke);
        Set(bar, "_builderPrefabsParent", Make<Transform>("builders", root));
        Set(installer, "_buildBar", bar);
        // The bar offers red then blue; the test's builder index 0 places red and index 1 places
        // blue, matching this order.
        Set(installer, "_colorOptions", new[] { BrickColoursOptions.Red, BrickColoursOptions.Blue });
        // Every colour a brick may take has its materials.
        Set(installer, "_colorMaterials", new[] { BrickColoursOptions.Red, BrickColoursOptions.Blue, BrickColoursOptions.Yellow, BrickColoursOptions.Green }.Select(Colour).ToArray());

        var grid = Make<Contents.Widgets.CityBuilder.Grid>("grid 2x2", prefabs);
        Set(grid, "_type", ModelType.T2x2);
        var locations = Make<CameraViewsLocation>("camera locations", grid.transform);
        // One child transform for each named camera location.
        Set(locations, "_cameraLocations", new[] { "blue", "green", "red", "top", "yellow" }.Select(n => Make<Transform>(n, locations.transform)).ToArray());
        Set(grid, "_cameraLocations", locations);
        // The clicker type is read from BuildableZone's own _objectClicker field, so the component
        // added to each zone is exactly the type that field holds.
        var clicker = Field(typeof(BuildableZone), "_objectClicker").FieldType;
        var cubes = new List<BuildableZone>();
        var cells = new List<BuildableZone>();
        // Two columns: cell i sits at (i, -1, 0) right under cube i at (i, 0, 0), so a cube and
        // its cell share an index, which Build relies on.
        for (int i = 0; i < 2; i++)
        {
            var cell = Make<GridCell>("cell " + i, grid.transform);
            cell.transform.localPosition = new Vector3(i, -1, 0);
            Set(cell, "_objectClicker", cell.gameObject.AddComponent(clicker));
            cells.Add(cell);

            var view = Make<CubeView>("cube " + i, grid.transform);
            view.transform.localPosition = new Vector3(i, 0, 0);
            Set(view, "_objectClicker", view.gameObject.AddComponent(clicker));
            var destroyer = view.gameObject.AddComponent<CubeDestroyer>();
            Set(destroyer, "_renderer", Mesh("cracks", view.transform));
            // The destroyer gets two one-pixel textures and a renderer of its own on a child of
            // the cube.
            Set(destroyer, "_textures", new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1) });
            Set(view, "_destroyAnimation", destroyer);
            Set(view, "_arestsAnimation", view.gameObject.AddComponent<ArestsAnimation>());
            Set(view, "_autoDisabler", view.gameObject.AddComponent<AutoDisabler>());
            Set(view, "_externWireframe", new GameObject("extern wireframe"));
            Set(view, "_fullWireframe", new GameObject("full wireframe"));
            Set(view, "_cube", Mesh("cube", view.transform));
            Set(view, "_collider", view.gameObject.AddComponent<BoxCollider>());
            cubes.Add(view);
        }
        Set(grid, "_bricksBuildableZones", cubes);
        Set(grid, "_cellBuildableZones", cells);
        // Every entry of the list is this same 2x2 grid, so whichever entry is used for a model,
        // the grid is the one built here.
        Set(installer, "_gridPrefabs", new List<Contents.Widgets.CityBuilder.Grid> { grid, grid, grid, grid });

        go.SetActive(true);
        return installer;
    }

    /// <summary>A 2x2 model of two bricks, each of a colour or hidden (null).</summary>
    private static Model3D Bricks(BrickColoursOptions? first, BrickColoursOptions? second)
    {
        var model = ScriptableObject.CreateInstance<Model3D>();
        Set(model, "_type", ModelType.T2x2);
        // Each colour becomes one brick: null gives Hidden with colour Any, a value gives Solid of
        // that colour; e.g. (Red, null) gives [Solid Red, Hidden Any].
        Set(model, "_brickModelParams", new[] { first, second }.Select(c => new BrickModelParams
        {
            _brickAspect = c == null ? BrickAspects.Hidden : BrickAspects.Solid,
            _brickColor = c ?? BrickColoursOptions.Any
        }).ToList());
        return model;
    }

    /// <summary>The player picks a builder and taps the cell under a cube of the learner's grid.</summary>
    private static void Build(Installer installer, int builder, int cube)
    {
        // Clicking a builder in the bar picks the colour the next placed brick takes.
        installer.BuildBar.Builders[builder].OnPointerClick(null);
        var grid = installer.ModelsManager.LoadedModel;
        // Clicks at the cube's world position together with the GameObject of the cell under it,
        // both taken from the loaded grid at the same index.
        new MouseActionSimulator(null).SimulateWorldClick(grid.BricksBuildableZones[cube].Position, Get<List<BuildableZone>>(grid, "_cellBuildableZones")[cube].gameObject);
    }

    [Fact]
    public void C13BrickModelIsCopiedInItsColoursAndTheNextModelFollows()
    {
        // Three statement ids are given; the first, S5520, is the one checked once the applet
        // starts.
        var screen = new SceneTest.Screen("S5520", "S5521", "S5522");
        var go = new GameObject("C13", typeof(RectTransform));
        go.SetActive(false);
        var c13 = go.AddComponent<C13>();
        screen.Join(c13, 0, 1, 2, 2);
        // The two widgets stand 10 units apart along x.
        var model = Bricks("model", Vector3.zero);
        var empty = Bricks("copy", new Vector3(10, 0, 0));
        Set(c13, "_modelBuilder", model);
        Set(c13, "_emptyBuilder", empty);
        Set(c13, "_trashButton", Make<Button>("trash"));
        // An Animator on the applet's object stands in for the views displacement; only its
        // "Movement" bool is read later.
        var views = go.AddComponent<Animator>();
        Set(c13, "_viewsDisplacement", views);
        // One colour pack in order: a red brick on the left, then a blue one on the right.
        var packType = typeof(C13).GetNestedType("PackInfo", BindingFlags.NonPublic);
        var statementType = typeof(C13).GetNestedType("Statement", BindingFlags.NonPublic);
        var statements = Array.CreateInstance(statementType, 2);
        var targets = new[] { Bricks(BrickColoursOptions.Red, null), Bricks(null, BrickColoursOptions.Blue) };
        for (int i = 0; i < 2; i++)
        {
            object statement = Activator.CreateInstance(statementType);
            // Each statement has one correct answer: the first wants a red brick on the left, the
            // second a blue one on the right.
            Set(statement, "CorrectAnswers", new[] { targets[i] });
            statements.SetValue(statement, i);
        }
        object pack = Activator.CreateInstance(packType);
        Set(pack, "Models", statements);
        var packs = Array.CreateInstance(packType, 1);
        packs.SetValue(pack, 0);
        Set(c13, "_packInfo", packs);
        go.SetActive(true);
        // One frame is enough for both builders to load their grids before the checks.
        Runtime.RunFrames(1);

        // The model shows the red brick; the copy is an empty grid of the same size.
        Assert.Equal("S5520", screen.Statement);
        var shown = model.ModelsManager.LoadedModel.Bricks;
        Assert.Equal((BrickAspects.Solid, BrickColoursOptions.Red), (shown[0].CurrentAspect, shown[0].CurrentColor));
        Assert.Equal(BrickAspects.Hidden, shown[1].CurrentAspect);
        var copy = empty.ModelsManager.LoadedModel.Bricks;
        Assert.All(copy, b => Assert.Equal(BrickAspects.Hidden, b.CurrentAspect));

        // A blue brick in its place is wrong: the first help moves the views in.
        Build(empty, 1, 0);
        Assert.Equal((BrickAspects.Solid, BrickColoursOptions.Blue), (copy[0].CurrentAspect, copy[0].CurrentColor));
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.False(LastResult(c13));
        // Ending the wrong expression moves to step 1, the first help.
        screen.EndExpression();
        Assert.Equal(1, c13.CurrentStep);
        Assert.True(views.GetBool("Movement"));

        // Emptied with the trash button, then built red: right.
        c13.TrashButtonAction();
        // The test waits, within the given limit, for the left brick to be hidden, instead of
        // checking right after the trash action.
        Assert.True(Runtime.RunUntil(() => copy[0].CurrentAspect == BrickAspects.Hidden, 2));
        // Builder 0 places red on the left brick, which matches the first target.
        Build(empty, 0, 0);
        screen.UI.SubmitButton.OnPointerClick(null);
        Assert.True(LastResult(c13));

        // The next model: the blue brick on the right, the copy emptied again.
        screen.EndExpression();
        // The new statement starts again at step 0.
        Assert.Equal(0, c13.CurrentStep);
        // The second target is (null, Blue): the right brick solid blue, the left hidden.
        Assert.Equal((BrickAspects.Solid, BrickColoursOptions.Blue), (shown[1].CurrentAspect, shown[1].CurrentColor));
        Assert.Equal(BrickAspects.Hidden, shown[0].CurrentAspect);
        Assert.False(views.GetBool("Movement"));
        // The copy is cleared again for the new model, so the test waits for its left brick to be
        // hidden once more.
        Assert.True(Runtime.RunUntil(() => copy[0].CurrentAspect == BrickAspects.Hidden, 2));
    }
}
