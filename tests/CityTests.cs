/*
 * The tests build the CityBuilder scene in code, sign a user into the in-process back end, and run
 * the scene until it has loaded. They then press its buttons or call its controllers, and check
 * both the client's state and the server's records. The constructor clears the static state an
 * earlier test may have left behind. City wires the game root, the tile map, the building prefab
 * and the collection by hand. BuildOf and Fill create every other serialized reference by
 * reflection, and the Existing list makes each type in Shared resolve to one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CleanProject.Scripts.Core.Game.Login;
using Core.CityBuilder;
using Core.CityBuilder.Entities;
using Core.CityBuilder.Shop;
using Core.CityBuilder.Tutorial;
using Core.Game.Data;
using Core.Game.Fair;
using Core.Game.GameRequests;
using Core.Game.Login;
using Scripts.Utils;
using TMPro;
using Contents.Widgets.CityBuilder;
using Contents.Widgets.CityBuilder.MainCamera;
using Contents.Widgets.CityBuilder.MiniMap;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The player's city: loading it, the shop and its buildings, locks, panels and tutorial, on the Unity and back-end stand-ins.</summary>
public class CityTests : SceneTest
{
    /// <summary>
    /// Each test gets a fresh instance, so this reset runs before every test's sign-in and scene,
    /// and nothing from an earlier test's server, queue, account or prefs carries over.
    /// </summary>
    public CityTests()
    {
        // Requests an earlier test left in flight finish first, so they reach neither this test's data nor its objects.
        try { Runtime.RunUntil(() => false, 0); } catch (Exception) { }
        // Reset comes only after the pending requests have had their one run, so they are not cut
        // off midway.
        Runtime.Reset();
        Backend.Server.EnsureStarted();
        Backend.Server.ResetData();
        Core.Game.Fair.FairSession.IsFairSessionActive = false;
        // A session played by an earlier test would start the fair timer on this city.
        Core.CityBuilder.GameController.StartTimerOnCity = false;
        // The request queue is a static non-public field, so requests queued but not yet sent by
        // an earlier test would otherwise go to this test's server.
        var queue = typeof(RequestsController).GetField("_requestsQueue", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // Clear is looked up on the queue's runtime type, so this works whatever collection the
        // field holds.
        queue.GetType().GetMethod("Clear").Invoke(queue, null);
        AccountData.Reboot();
        Debug.isDebugBuild = false;
        // Clears every preference; SignIn writes back the one key the tests depend on.
        PlayerPrefs.DeleteAll();
        Core.Others.SessionController.RebootState();
        FairSession.IsFairSessionActive = false;
        // As at the app's start, the texts are loaded before any screen shows.
        Core.TranslationModule.TranslationsAPIHandler.UpdateReleaseTextsFile(new Core.TranslationModule.Entities.TextTranslatorEntity[0], new Core.TranslationModule.Entities.TextTranslatorComposedEntity[0]);
    }

    // ---- helpers: the city scene as the scene file would hold it ----

    private static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
    {
        { typeof(TMP_Text), typeof(TextMeshProUGUI) },
        { typeof(Graphic), typeof(Image) },
        { typeof(MaskableGraphic), typeof(Image) },
    };

    /// <summary>
    /// Components that Fill hands to any later reference of a matching type, in the order they were
    /// added. City clears it at its start and end, and the stand-alone tests clear it before
    /// building, so one scene's objects never reach another's.
    /// </summary>
    private static readonly List<Component> Existing = new List<Component>();

    /// <summary>The scene's one-of-a-kind objects: every reference of their type is to the same one.</summary>
    private static readonly Type[] Shared =
    {
        typeof(PickableSystem), typeof(CBMapOverlayController), typeof(CBCameraController), typeof(ShopController), typeof(MapUIController),
        typeof(BuildingSelectedUIController), typeof(CBTutorialController), typeof(Core.Premium.Popup.PremiumPopupController), typeof(ParentalPanelController),
        typeof(SyvoTra.MobileTouchCamera), typeof(Contents.UI.Others.TransitionPanelController), typeof(StudentPasswordMediator),
    };

    /// <summary>
    /// Builds one component on its own new child object and fills its references. Depth limits how
    /// many levels of further references get created.
    /// </summary>
    private static Component BuildOf(Type type, Transform parent, int depth)
    {
        var go = new GameObject(type.Name);
        // The object stays inactive while the component is added and filled, so its Awake and
        // OnEnable run only once its fields are set. If the parent is still inactive, they wait
        // until the parent is activated.
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        var component = go.AddComponent(type);
        // A shared component is registered before its own references are filled, so anything built
        // below it that needs its type gets this instance. Fill's check against the target stops
        // it being given to itself.
        if (Shared.Contains(type)) Existing.Add(component);
        Fill(component, go.transform, depth);
        go.SetActive(true);
        return component;
    }

    /// <summary>Sets a component's unset serialized references: to an object of the scene of that type, else to a new one.</summary>
    private static void Fill(object target, Transform parent, int depth)
    {
        // Walks from the concrete type up through its base classes, stopping before MonoBehaviour
        // (or object for plain classes), so inherited serialized fields are filled too.
        // DeclaredOnly keeps each field from being visited once per level.
        for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only fields Unity would serialize are touched: public ones, or private ones
                // marked SerializeField.
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                var value = field.GetValue(target);
                // Fields already set are kept. A Unity object counts as unset when Unity's
                // overloaded comparison says null, which includes destroyed objects. Any other
                // value counts as set unless it is null or a zero-length array.
                if (value is UnityEngine.Object obj ? obj != null : value != null && !(value is Array a && a.Length == 0)) continue;
                var fieldType = field.FieldType;
                // A GameObject field always gets a fresh empty child named after the field, never
                // a shared one.
                if (fieldType == typeof(GameObject))
                {
                    var child = new GameObject(field.Name);
                    child.transform.SetParent(parent, false);
                    field.SetValue(target, child);
                }
                else if (Existing.FirstOrDefault(e => fieldType.IsInstanceOfType(e) && e != target) is Component existing)
                {
                    // Uses the first registered component the field's type accepts. For example,
                    // the shop built at depth 6 gets the PickableSystem City registered before it,
                    // rather than a new one.
                    field.SetValue(target, existing);
                }
                else if (typeof(Component).IsAssignableFrom(fieldType) && depth > 0)
                {
                    // Abstract text and graphic types are mapped to components that can be added.
                    // A TMP_Text field gets a TextMeshProUGUI, and a Graphic field gets an Image.
                    var concrete = Concrete.TryGetValue(fieldType, out var c) ? c : fieldType;
                    // Each level lowers depth by one, and at depth 0 component fields stay null,
                    // which ends the recursion. Shared types are given at least depth 5, so their
                    // own references are still built when they are first reached deep down.
                    // Reached at depth 2, a shared type gets Max(1, 5) = 5; reached at depth 7, it
                    // gets 6. An abstract type with no mapping is left null.
                    if (!concrete.IsAbstract) field.SetValue(target, BuildOf(concrete, parent, Shared.Contains(concrete) ? Math.Max(depth - 1, 5) : depth - 1));
                }
                else if (fieldType.IsArray && value == null)
                {
                    // A null array becomes a zero-length array of its element type, so code that
                    // loops over it sees no items.
                    field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                }
                else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    // A null List<T> gets a new empty list; other generic collections are left as
                    // they are.
                    field.SetValue(target, Activator.CreateInstance(fieldType));
                }
            }
        }
    }

    /// <summary>
    /// The map is 12 by 12 tiles, with columns and rows 0 to 11, so every cell the tests use, such
    /// as (9, 10), lies on it.
    /// </summary>
    private const int MapSize = 12;

    /// <summary>Signs in the first user of the account as the sign-in leaves it: token, account kind, subscription, user.</summary>
    private static Backend.User SignIn(string email)
    {
        // The email must match an account in the server's data.
        var account = Backend.Server.Data.FindAccount(email);
        var user = account.users.FirstOrDefault();
        // An account without users is given one, so the sign-in always has a user to act as.
        if (user == null)
        {
            user = new Backend.User { id = 21, name = "Joan", username = "joan", surname = "Roca" };
            account.users.Add(user);
        }
        // The token is tied to both the account and this user, so the routes can find whose city
        // and coins a request is about.
        RequestsController.Token = Backend.Server.Data.NewToken(account, user);
        AccountData.UserId = user.id;
        AccountData.User = new AccountData.UserInfo { name = user.name, surname = user.surname };
        // The premium flag is read once here. Tests that make an account premium afterwards also
        // replace the Subscription themselves.
        AccountData.Subscription = new Subscription(account.premium, null);
        // A family that has already been shown round its parents' zone.
        PlayerPrefs.SetInt("PARENTS_ZONE_TOUR", 0);
        // A profile named "Home" gets house information; any other profile gets school
        // information.
        if (account.profile.name == "Home") AccountData.HouseInformation = new LoginHouseInformation();
        else AccountData.SchoolInformation = new LoginSchoolInformation();
        // Returns the server-side user, whose coins and buildings the tests change before the
        // scene starts and check afterwards.
        return user;
    }

    /// <summary>
    /// The CityBuilder scene: the game controller and its modules, a square map of unlocked ground
    /// tiles (zone 1), the building prefab and the shop's item template; started as Unity starts it.
    /// </summary>
    private static GameController City(Action<GameController> before = null)
    {
        // Starts from an empty registry, so only this scene's objects are shared.
        Existing.Clear();
        // The MainCamera tag is what lets Camera.main find this camera.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        new GameObject("FairTimer").AddComponent<FairSessionTimerController>();
        var root = new GameObject("CityBuilder");
        // The root stays inactive until the end, so no controller's Awake or Start runs before all
        // the wiring below is done.
        root.SetActive(false);
        var game = root.AddComponent<GameController>();
        // The game, its canvas and its debug component are registered first, so every reference of
        // those types resolves to them.
        Existing.Add(game);
        Existing.Add(root.AddComponent<Canvas>());
        Existing.Add(root.AddComponent<CBDebug>());

        // The map: tiles first, so the map controller's matrix holds them.
        var mapObject = new GameObject("Map");
        // The map stays inactive until its own fields are filled.
        mapObject.SetActive(false);
        mapObject.transform.SetParent(root.transform, false);
        var map = mapObject.AddComponent<CBMapController>();
        mapObject.AddComponent<CBEditorDecoration>();
        Existing.Add(map);
        // The matrix is indexed as rows[row]._elementRow[column], so each tile also stores its own
        // column and row.
        var rows = new CBMapController.ElementMatrix[MapSize];
        for (int row = 0; row < MapSize; row++)
        {
            rows[row] = new CBMapController.ElementMatrix { _elementRow = new CBElementDefinition[MapSize] };
            for (int column = 0; column < MapSize; column++)
            {
                var tileObject = new GameObject($"Tile {column},{row}");
                tileObject.transform.SetParent(mapObject.transform, false);
                var tile = tileObject.AddComponent<CBElementDefinition>();
                Set(tile, "_spriteRenderer", tileObject.AddComponent<SpriteRenderer>());
                // Every tile is unlockable at level 1 and holds normal buildings, so once zone 1
                // is reached any cell accepts a normal building.
                Set(tile, "_isUnlockable", true);
                Set(tile, "_unlockLevel", 1);
                Set(tile, "_holdsNormalBuildings", true);
                Set(tile, "_column", column);
                Set(tile, "_row", row);
                rows[row]._elementRow[column] = tile;
            }
        }
        Set(map, "_elementMatrix", rows);
        // The serialized collection receives only its sizes; the tiles themselves go through the
        // matrix set above.
        map._serializedElementsCollection = new CBMapController.CBElementDefinitionSerializedCollection { _rowCount = MapSize, _columnCount = MapSize };

        // The template copied for each placed building: its pickable element and its building
        // definition refer to each other.
        var prefab = new GameObject("Building");
        prefab.SetActive(false);
        var building = prefab.AddComponent<CBBuildingDefinition>();
        var pickable = prefab.AddComponent<PickableElement>();
        Set(pickable, "_spriteRenderer", prefab.AddComponent<SpriteRenderer>());
        Set(pickable, "_building", building);
        // The pickable needs one material for each highlight it can show, and each is named after
        // its field.
        foreach (var material in new[] { "_defaultMaterial", "_greenHighlightMaterial", "_redHighlightMaterial", "_blueHighlightMaterial" })
            Set(pickable, material, new Material((Shader)null) { name = material });
        Set(building, "_pickableElement", pickable);
        // A prefab is an asset: active, but outside the running scene, so it wakes only in its copies.
        var assets = new GameObject("Assets");
        assets.SetActive(false);
        prefab.transform.SetParent(assets.transform, false);
        prefab.SetActive(true);
        // The map receives the prefab while the prefab is still parented under the inactive assets
        // object.
        Set(map, "_buildingPrefab", prefab);

        var collection = new GameObject("Collection").AddComponent<CBBuildingCollectionController>();
        collection.transform.SetParent(root.transform, false);
        // The collection starts with two default entries.
        collection.BuildingDataList = new[] { new BuildingDataEntityExtended(), new BuildingDataEntityExtended() };
        Existing.Add(collection);

        // Depth 1 creates the notification system's own references but not theirs.
        BuildOf(typeof(Core.UI.NotificationModule.NotificationsSystem), root.transform, 1);
        // The map UI is created by hand with a RectTransform and Canvas and registered early, but
        // it is filled only later, once the shop and other shared objects exist to be handed to
        // it.
        var mapUiObject = new GameObject("MapUI");
        mapUiObject.SetActive(false);
        mapUiObject.transform.SetParent(root.transform, false);
        mapUiObject.AddComponent<RectTransform>();
        mapUiObject.AddComponent<Canvas>();
        Existing.Add(mapUiObject.AddComponent<MapUIController>());

        var pickableSystem = (PickableSystem)BuildOf(typeof(PickableSystem), root.transform, 1);
        // Four-slot arrays are not empty, so Fill keeps them as they are; the slots themselves
        // stay null.
        Set(pickableSystem, "_arrowImages", new Sprite[4]);
        Set(pickableSystem, "_arrowOutlineImages", new Sprite[4]);

        var overlay = (CBMapOverlayController)BuildOf(typeof(CBMapOverlayController), root.transform, 1);
        // One shadowed zone, unlocked at level 1, so the overlay has a zone to process for the
        // reached level.
        Set(overlay, "_shadowedZones", new List<CBMapOverlayController.ShadowedZoneDefinition> { new CBMapOverlayController.ShadowedZoneDefinition { _zoneGO = new GameObject("Shadow"), _unlockLevel = 1 } });

        var camera = (CBCameraController)BuildOf(typeof(CBCameraController), root.transform, 1);
        // The camera gets a single default boundary set.
        Set(camera, "_boundarySets", new List<CBCameraController.CameraBoundarySet> { new CBCameraController.CameraBoundarySet() });

        // Depth 6 reaches far enough down to build the shop's item template, including its message
        // text.
        var shop = (ShopController)BuildOf(typeof(ShopController), root.transform, 6);
        // The item's message text is translated by the translator on it.
        var message = Get<TextMeshProUGUI>(Get<ShopItem>(shop, "_shopItemTemplate"), "_messageText").gameObject;
        // The translator is filled with depth 1 only, so it gets its direct references.
        Fill(message.AddComponent<Core.TranslationModule.Components.TextTranslator>(), message.transform, 1);
        // Five controllers, one for each shop category; the category test expects exactly five
        // marks, with the fifth for category 5.
        var categories = Enumerable.Range(1, 5).Select(i => (NotificationController)BuildOf(typeof(NotificationController), shop.transform, 1)).ToArray();
        Set(shop, "_categoryNotificationControllers", categories);

        // Map UI, map and game are filled at depth 7 and in this order, after the shared objects
        // above exist, so their references resolve to those objects rather than to new ones. Each
        // is activated, but nothing wakes while the root is inactive.
        Fill(mapUiObject.GetComponent<MapUIController>(), mapUiObject.transform, 7);
        mapUiObject.SetActive(true);
        Fill(map, mapObject.transform, 7);
        mapObject.SetActive(true);
        Fill(game, root.transform, 7);
        // Two tutorial steps replace whatever Fill put in the list; the tutorial test watches
        // both.
        Set(game.TutorialController, "_tutorialSteps", new List<GameObject> { new GameObject("Step 1"), new GameObject("Step 2") });
        // The callback runs while the root is still inactive, so a test can add objects, such as
        // zone locks, that the controllers will see when they wake.
        before?.Invoke(game);
        // Activating the root runs Awake and OnEnable across the scene; Start follows as the
        // runtime advances.
        root.SetActive(true);
        // Cleared so later BuildOf calls start without this scene's components.
        Existing.Clear();
        return game;
    }

    /// <summary>
    /// Loading ends either with a session set or with the panel reporting free time exceeded, so a
    /// wait on this stops at either outcome.
    /// </summary>
    private static bool Loaded(GameController game) => Core.Others.SessionController.IsSet || game.MapUI.SessionPanelController.FreeTimeExceeded;

    [Fact]
    public void The_players_city_loads_from_the_server_with_its_buildings_and_money()
    {
        var user = SignIn("family@example.com");
        user.coins = 70;
        user.gems = 4;
        // One building of type 1 at column 5, row 6 is already on the server before the scene
        // starts.
        Backend.CityRoutes.BuildingsOf(user).Add(new Backend.CityBuilding { id = "b1", buildingTypeId = 1, column = 5, row = 6 });

        var game = City();
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));

        // The single server building becomes the single client entity, keeping its id.
        var placed = Assert.Single(game.MapController._mapBuildingsEntity.buildingEntities);
        Assert.Equal("b1", placed.id);
        Assert.Equal(70, AccountData.User.coins);
        Assert.Equal(4, AccountData.User.gems);
        // The shop shows the coin count as a plain number.
        Assert.Equal("70", Get<TextMeshProUGUI>(game.ShopController, "_softCurrencyText").text);
        Assert.Equal(1, Core.Others.SessionController.CurrentSession);
    }


    /// <summary>
    /// A popup counts as shown when its animator's "Show" flag is set.
    /// </summary>
    private static bool PopupShown(Component owner, string field = "_premiumPopupController") =>
        Get<Animator>(Get<Core.Premium.Popup.PremiumPopupController>(owner, field), "_animator").GetBool("Show");

    /// <summary>
    /// Searches every shop category; First throws if no item has that building type.
    /// </summary>
    private static ShopItem ShopItemOf(GameController game, int buildingTypeId) =>
        Get<Dictionary<int, List<ShopItem>>>(game.ShopController, "_categoryShopItems").Values.SelectMany(items => items).First(item => item.BuildingData._buildingTypeId == buildingTypeId);

    /// <summary>
    /// Finds a placed building by its serialized id; First throws if none matches.
    /// </summary>
    private static CBBuildingDefinition BuildingOf(GameController game, string id) =>
        Get<List<CBBuildingDefinition>>(game.MapController, "_buildings").First(b => b.SerializedData.id == id);

    [Fact]
    public void A_building_bought_in_the_shop_is_placed_and_paid_for_in_coins()
    {
        var user = SignIn("family@example.com");
        // Premium is set on both the server account and the client's subscription, since SignIn
        // has already read the flag.
        Backend.Server.Data.FindAccount("family@example.com").premium = true;
        AccountData.Subscription = new Subscription(true, null);
        user.coins = 70;
        Backend.CityRoutes.BuildingsOf(user).Add(new Backend.CityBuilding { id = "b1", buildingTypeId = 2, column = 2, row = 3 });
        var game = City();
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));

        game.ShopController.Open();
        // Buying starts placement of a new type 1 building; the confirm button becomes usable once
        // the placement is valid.
        Get<Button>(ShopItemOf(game, 1), "_buyItemButton").onClick.Invoke();
        var confirmation = game.BuildingSelectedController.ConfirmationController;
        var confirm = Get<Button>(confirmation, "_confirmButton");
        Assert.True(Runtime.RunUntil(() => confirm.interactable, 10));
        confirm.onClick.Invoke();

        // From 70 to 50 coins, so a type 1 building costs 20 here.
        Assert.True(Runtime.RunUntil(() => Backend.CityRoutes.BuildingsOf(user).Count == 2 && user.coins == 50, 10));
        var bought = Backend.CityRoutes.BuildingsOf(user).Single(b => b.id != "b1");
        var placed = BuildingOf(game, bought.id);
        Assert.Equal(1, bought.buildingTypeId);
        // The cell chosen on the client is the cell stored on the server.
        Assert.Equal((placed.Column, placed.Row), (bought.column, bought.row));
        Assert.Equal(50, AccountData.User.coins);
        Assert.Equal("50", Get<TextMeshProUGUI>(game.ShopController, "_softCurrencyText").text);
        Assert.Equal(2, game.MapController._mapBuildingsEntity.buildingEntities.Count);
    }

    [Fact]
    public void A_free_building_not_yet_placed_in_the_shops_last_category_marks_that_category()
    {
        SignIn("family@example.com");
        Backend.Server.Data.FindAccount("family@example.com").premium = true;
        AccountData.Subscription = new Subscription(true, null);
        // Entry 1 of the catalogue is saved, and for this test it is replaced by a free type 2 in
        // category 5. No type 2 building is placed.
        var paid = Backend.CityRoutes.Catalogue[1];
        Backend.CityRoutes.Catalogue[1] = new { _buildingTypeId = 2, _baseSize = new { x = 2, y = 2 }, _holdsNormalBuildings = true, _holdsSpecialBuildings = false, _holdsBeachBuildings = false, _name = "S1003", _description = "S1004", _categoryId = 5, _coins = 0, _gems = 0, _maxQuantity = 2, _unlockLevel = 0, _zoneIds = new[] { 1 } };
        try
        {
            var game = City();
            Assert.True(Runtime.RunUntil(() => Loaded(game), 30));

            var categories = Get<NotificationController[]>(game.ShopController, "_categoryNotificationControllers");
            // Only the fifth category, where the unplaced free building now sits, is marked.
            Assert.Equal(new[] { false, false, false, false, true }, categories.Select(c => c.gameObject.activeSelf));
        }
        finally
        {
            // Restored even if an assertion fails, so later tests see the catalogue entry they
            // expect.
            Backend.CityRoutes.Catalogue[1] = paid;
        }
    }

    [Fact]
    public void A_building_picked_and_dropped_on_another_cell_moves_there_on_the_server()
    {
        var user = SignIn("family@example.com");
        // The first building of a free account carries the session arrow; the second is moved.
        Backend.CityRoutes.BuildingsOf(user).Add(new Backend.CityBuilding { id = "b1", buildingTypeId = 1, column = 2, row = 3 });
        Backend.CityRoutes.BuildingsOf(user).Add(new Backend.CityBuilding { id = "b2", buildingTypeId = 1, column = 5, row = 6 });
        var game = City();
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));
        var building = BuildingOf(game, "b2");

        game.PickableSystem.SelectPickable(building.PickableElement);
        // The building is moved to the world position of column 7, row 4 while it is selected.
        building.PickableElement.SetPosition(CBMapController.CalculateWorldPosition(7, 4), PickableElement.PositionType.World, true);
        // Dropping the building saves its new cell to the server.
        game.PickableSystem.DeselectLastPickedObject();

        var onServer = Backend.CityRoutes.BuildingsOf(user).Single(b => b.id == "b2");
        Assert.True(Runtime.RunUntil(() => onServer.column == 7 && onServer.row == 4, 10));
        Assert.Equal((7, 4), (building.Column, building.Row));
        // The new cell is taken and the old cell at (5, 6) is freed.
        Assert.True(game.PickableSystem.CheckMapCollision(new Vector2(7, 4), Vector2.one));
        Assert.False(game.PickableSystem.CheckMapCollision(new Vector2(5, 6), Vector2.one));
    }

    [Fact]
    public void A_building_removed_from_the_city_refunds_half_its_price()
    {
        var user = SignIn("family@example.com");
        user.coins = 30;
        Backend.CityRoutes.BuildingsOf(user).Add(new Backend.CityBuilding { id = "b1", buildingTypeId = 1, column = 2, row = 3 });
        Backend.CityRoutes.BuildingsOf(user).Add(new Backend.CityBuilding { id = "b2", buildingTypeId = 1, column = 8, row = 9 });
        var game = City();
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));

        // Selecting the building opens the panel whose delete button is pressed next, followed by
        // the delete confirmation.
        game.PickableSystem.SelectPickable(BuildingOf(game, "b2").PickableElement);
        Get<Button>(game.BuildingSelectedController, "_deleteSelectedBuildingButton").onClick.Invoke();
        Get<Button>(game.BuildingSelectedController.DeleteConfirmationController, "_confirmButton").onClick.Invoke();

        // 30 coins plus half of the 20 paid for a type 1 building gives 40.
        Assert.True(Runtime.RunUntil(() => Backend.CityRoutes.BuildingsOf(user).Count == 1 && user.coins == 40, 10));
        Assert.Equal("b1", Backend.CityRoutes.BuildingsOf(user).Single().id);
        Assert.Equal(40, AccountData.User.coins);
        Assert.Equal("b1", Assert.Single(game.MapController._mapBuildingsEntity.buildingEntities).id);
        // The removed building's cell is free again.
        Assert.False(game.PickableSystem.CheckMapCollision(new Vector2(8, 9), Vector2.one));
    }

    [Fact]
    public void A_free_account_past_the_tutorial_is_offered_premium_instead_of_a_building()
    {
        var user = SignIn("family@example.com");
        user.coins = 70;
        Backend.CityRoutes.BuildingsOf(user).Add(new Backend.CityBuilding { id = "b1", buildingTypeId = 1, column = 5, row = 6 });
        var game = City();
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));

        game.ShopController.Open();
        Get<Button>(ShopItemOf(game, 1), "_buyItemButton").onClick.Invoke();
        // The runtime advances three seconds before the popup's animator is read.
        Runtime.RunSeconds(3);

        Assert.True(PopupShown(game.ShopController));
        // The single building from the server is still the only one, and no coins were spent on
        // either side.
        Assert.Single(Get<List<CBBuildingDefinition>>(game.MapController, "_buildings"));
        Assert.Equal(70, AccountData.User.coins);
        Assert.Equal(70, user.coins);
    }

    [Fact]
    public void A_new_player_is_led_by_the_city_tutorial_to_the_shop_and_may_build_there_without_premium()
    {
        var user = SignIn("family@example.com");
        // A user with session number 0 is new, so the city tutorial starts.
        user.sessionNumber = 0;
        var game = City();
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));
        var tutorial = game.TutorialController;
        var steps = Get<List<GameObject>>(tutorial, "_tutorialSteps");

        Assert.True(Runtime.RunUntil(() => steps[0].activeSelf, 5));
        Assert.True(Get<GameObject>(tutorial, "_content").activeSelf);
        // Picking buildings is locked while the tutorial shows.
        Assert.True(game.PickableSystem.Locked);
        tutorial.NextStep();
        Assert.True(steps[1].activeSelf);

        game.ShopController.Open();
        // Opening the shop hides the tutorial's content.
        Assert.False(Get<GameObject>(tutorial, "_content").activeSelf);
        Get<Button>(ShopItemOf(game, 1), "_buyItemButton").onClick.Invoke();
        // During the tutorial, buying starts placement instead of the premium popup.
        Assert.True(Runtime.RunUntil(() => game.PickableSystem.LastPickedObject != null && game.PickableSystem.LastPickedObject.IsCreatingFromShop, 10));
        Assert.False(PopupShown(game.ShopController));
    }

    [Fact]
    public void Premium_zone_locks_cover_a_reached_empty_zone_of_a_free_account_only()
    {
        var user = SignIn("family@example.com");
        Backend.CityRoutes.BuildingsOf(user).Add(new Backend.CityBuilding { id = "b1", buildingTypeId = 1, column = 2, row = 3 });
        CBPremiumZoneLock empty = null, notReached = null, built = null;
        var game = City(g =>
        {
            // Builds a zone lock at depth 2 that unlocks at the given zone and covers the one tile
            // at that column and row.
            CBPremiumZoneLock Lock(int zone, int column, int row)
            {
                var zoneLock = (CBPremiumZoneLock)BuildOf(typeof(CBPremiumZoneLock), g.transform, 2);
                Set(zoneLock, "_unlocksAtZone", zone);
                Set(zoneLock, "_zoneElements", new[] { g.MapController.MapElementMatrix[row]._elementRow[column] });
                return zoneLock;
            }
            // Three locks: on an empty zone 1 tile, on a zone 2 tile, and on the zone 1 tile where
            // b1 stands.
            empty = Lock(1, 9, 10);
            notReached = Lock(2, 9, 10);
            built = Lock(1, 2, 3);
            // Handed to the overlay before the root wakes, so the overlay decides each lock's
            // visibility at start.
            Set(Get<CBMapOverlayController>(g.MapController, "_mapOverlayController"), "_premiumZoneLocks", new List<CBPremiumZoneLock> { empty, notReached, built });
        });
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));

        // Only the lock on the reached, empty zone is shown.
        Assert.True(empty.gameObject.activeSelf);
        Assert.False(notReached.gameObject.activeSelf);
        Assert.False(built.gameObject.activeSelf);

        // Clicking the shown lock offers premium and locks picking.
        empty.OnClick();
        Assert.True(PopupShown(empty));
        Assert.True(game.PickableSystem.Locked);
    }

    [Fact]
    public void A_free_family_gets_the_family_panel_and_is_offered_premium_to_add_a_user()
    {
        SignIn("family@example.com");
        var game = City();
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));
        var addUser = Get<AddUserButtonController>(game.MapUI, "_addUserButtonController");
        var family = Get<FamilyPanelButtonController>(game.MapUI, "_familyPanelButtonController");

        Assert.True(family.gameObject.activeSelf);
        // IsType checks the exact type, so a family gets the base family behaviour and not a
        // school variant.
        Assert.IsType<FamilyPanelButtonBehaviour>(Assert.Single(family.GetComponents<FamilyPanelButtonBehaviour>()));
        Assert.NotNull(addUser.GetComponent<AddUserButtonNotPremiumBehaviour>());

        Get<Button>(addUser, "_addUserButton").onClick.Invoke();
        Assert.True(PopupShown(addUser, "_premiumUserPopupController"));
    }

    [Fact]
    public void A_premium_family_adding_a_user_passes_the_parents_gate_to_the_add_user_page_of_the_settings()
    {
        SignIn("family@example.com");
        AccountData.Subscription = new Subscription(true, null);
        var game = City();
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));
        var addUser = Get<AddUserButtonController>(game.MapUI, "_addUserButtonController");
        Get<Button>(addUser, "_addUserButton").onClick.Invoke();
        var gate = Get<MultipleTextController>(Get<StudentPasswordMediator>(addUser, "_studentPasswordMediator"), "_multipleTextController");
        // The gate writes each entered digit into its own text, so it is given four texts.
        Set(gate, "_texts", Enumerable.Range(0, 4).Select(i => new GameObject("digit " + i).AddComponent<TextMeshProUGUI>()).ToArray());
        // The digits go in one SetNumber call at a time.
        foreach (var digit in "1980") gate.SetNumber(digit.ToString());
        // The transition's animation ends with its event.
        Get<Contents.UI.Others.TransitionPanelController>(gate, "_transitionPanel").OnAnimationEnd();
        // Passing the gate loads the settings scene.
        Assert.True(Runtime.RunUntil(() => SceneManager.GetActiveScene().name == "UI_AppletSelector_SettingsMenu", 30));

        // The settings scene's menu.
        var menus = Enumerable.Range(0, 5).Select(i => new GameObject("menu " + i)).ToArray();
        var addUserPage = new GameObject("add user page");
        addUserPage.SetActive(false);
        var menu = new GameObject("menu").AddComponent<Contents.AppletSelector.AccountSettingsMenuController>();
        Set(menu, "_menus", menus);
        Set(menu, "_pageAddUser", addUserPage);
        // The menu's fields are set after AddComponent has already run Awake, so one frame lets
        // Start run with them in place.
        Runtime.RunFrames(1);

        // Only the fifth menu is shown, along with the add-user page.
        Assert.Equal(new[] { false, false, false, false, true }, menus.Select(m => m.activeSelf));
        Assert.True(addUserPage.activeSelf);
    }

    [Fact]
    public void A_school_pupil_gets_the_school_add_user_flow_and_no_family_panel()
    {
        SignIn("school@example.com");
        var game = City();
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));
        var addUser = Get<AddUserButtonController>(game.MapUI, "_addUserButtonController");
        var family = Get<FamilyPanelButtonController>(game.MapUI, "_familyPanelButtonController");

        Assert.False(family.gameObject.activeSelf);
        Assert.NotNull(family.GetComponent<FamilyPanelButtonSchoolBehaviour>());
        Assert.NotNull(addUser.GetComponent<AddUserButtonSchoolBehaviour>());
        Assert.Null(addUser.GetComponent<AddUserButtonNotPremiumBehaviour>());
    }

    [Fact]
    public void The_feelings_before_a_session_are_sent_and_the_first_activity_starts()
    {
        SignIn("family@example.com");
        // Cleared so only the feelings sent by this test are found.
        Backend.SignInData.Current.Feelings.Clear();
        var game = City();
        // The wait is for a session rather than Loaded, since a free-time outcome would leave
        // nothing to accept.
        Assert.True(Runtime.RunUntil(() => Core.Others.SessionController.IsSet, 30));
        var panel = game.MapUI.SessionPanelController;
        var feelings = Get<FeelingsPresessionUIController>(panel, "_feelingsPresessionUIController");

        // Accepting the session opens the feelings panel before any activity.
        panel.AcceptButton.AttachedButton.onClick.Invoke();
        Assert.True(Get<GameObject>(feelings, "_content").activeSelf);
        Get<Button>(feelings, "_goodOptionButton").onClick.Invoke();
        Get<Contents.UI.Others.TransitionPanelController>(feelings, "_transitionPanel").OnAnimationEnd(); // the event at the end of the panel's clip

        // The good option is recorded on the server as "current:Happy".
        Assert.True(Runtime.RunUntil(() => Backend.SignInData.Current.Feelings.Contains("current:Happy"), 10));
        // The first activity is the scene named "A2".
        Assert.True(Runtime.RunUntil(() => SceneManager.GetActiveScene().name == "A2", 10));
    }

    [Fact]
    public void A_session_the_server_failed_to_give_is_asked_for_again_by_the_accept_button()
    {
        SignIn("family@example.com");
        bool failed = false;
        // Every session request now fails with 500, and the flag records that one was made.
        Backend.Server.Map("GET", "/api/session/get", request => { failed = true; return Backend.Response.Json(500, new { message = "Server down" }); });
        Contents.UI.UtilsUI.JalleViaButton accept;
        try
        {
            accept = City().MapUI.SessionPanelController.AcceptButton;
            // After the failure the accept button becomes usable again for a retry.
            Assert.True(Runtime.RunUntil(() => failed && accept.Interactable, 10));
        }
        finally
        {
            // Re-registering the city routes restores the normal session handler, even if the wait
            // above fails, so the retry below can succeed.
            Backend.CityRoutes.Register();
        }

        accept.AttachedButton.onClick.Invoke();

        // The retry through the accept button gets a session.
        Assert.True(Runtime.RunUntil(() => Core.Others.SessionController.IsSet, 10));
    }

    [Fact]
    public void The_feelings_after_a_session_are_sent_before_going_on()
    {
        SignIn("family@example.com");
        Backend.SignInData.Current.Feelings.Clear();
        Existing.Clear();
        // The post-session panel is built without a parent and with depth 2, outside any city
        // scene.
        var feelings = (FeelingsPostsessionUIController)BuildOf(typeof(FeelingsPostsessionUIController), null, 2);
        bool goneOn = false;

        feelings.Open(() => goneOn = true);
        Get<Button>(feelings, "_badTooHardOptionButton").onClick.Invoke();

        // The callback has already run when the click returns, before the feelings reach the
        // server.
        Assert.True(goneOn);
        // The option is recorded as "last:TooHard".
        Assert.True(Runtime.RunUntil(() => Backend.SignInData.Current.Feelings.Contains("last:TooHard"), 10));
    }

    [Fact]
    public void A_click_on_a_face_of_the_minimap_turns_the_view_to_that_side()
    {
        Existing.Clear();
        var camera = new GameObject("Minimap camera").AddComponent<Camera>();
        // At z = -10 the camera looks toward +z, so the sides at z = 0 are in its view.
        camera.transform.position = new Vector3(0, 0, -10);
        var cube = (MinimapCube)BuildOf(typeof(MinimapCube), null, 1);
        // Each side has a collider so that a click's ray from the camera can hit it.
        MinimapCubeSide Side(ModelViews view, Vector3 position)
        {
            var side = new GameObject(view.ToString()).AddComponent<MinimapCubeSide>();
            side.transform.position = position;
            side.gameObject.AddComponent<BoxCollider>();
            Set(side, "_view", view);
            return side;
        }
        var top = Side(ModelViews.Top, new Vector3(0, 0, 0));
        var red = Side(ModelViews.Red, new Vector3(3, 0, 0));
        // The red side lies to the right of the top side, and the top side lies to the left of the
        // red one.
        Set(top, "_relatedViews", new[] { new MinimapCubeSide.RelatedView { Side = red, Direction = Directions.Right } });
        Set(red, "_relatedViews", new[] { new MinimapCubeSide.RelatedView { Side = top, Direction = Directions.Left } });
        Set(cube, "_sides", new[] { top, red });
        Arrow ArrowTo(Directions direction)
        {
            var arrow = (Arrow)BuildOf(typeof(Arrow), null, 1);
            Set(arrow, "_direction", direction);
            return arrow;
        }
        var arrows = (ArrowsController)BuildOf(typeof(ArrowsController), null, 1);
        Set(arrows, "_arrowsContainer", new[] { ArrowTo(Directions.Right), ArrowTo(Directions.Left) });
        var minimap = (Minimap)BuildOf(typeof(Minimap), null, 2);
        Set(minimap, "_minimap3dCube", cube);
        Set(minimap, "_arrowManager", arrows);
        Set(Get<MinimapItemClicker>(minimap, "_clicker"), "_camera", camera);
        var mainCamera = (CityBuilderCamera)BuildOf(typeof(CityBuilderCamera), null, 1);
        // Init is non-public, so it is called by reflection before the camera is handed to the
        // minimap.
        typeof(CityBuilderCamera).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mainCamera, null);
        var views = new List<ModelViews>();
        // Records each view the minimap rotates to.
        minimap.OnMinimapCameraRotationUpdates += views.Add;
        // The minimap starts on the top view.
        minimap.Init(mainCamera, ModelViews.Top);

        // Clicks at the screen point of the red side's centre.
        Get<MinimapItemClicker>(minimap, "_clicker").OnPointerClick(new PointerEventData(null) { position = camera.WorldToScreenPoint(red.transform.position) });

        // Exactly one rotation, to the red side.
        Assert.Equal(new[] { ModelViews.Red }, views);
        // From the red side, only the left arrow shows, and it leads back to the top side.
        Assert.True(arrows.Arrows[Directions.Left].gameObject.activeSelf);
        Assert.False(arrows.Arrows[Directions.Right].gameObject.activeSelf);
        Assert.Same(top, arrows.Arrows[Directions.Left].SideToRender);
    }

    [Fact]
    public void A_building_the_player_cannot_afford_is_not_started()
    {
        var user = SignIn("family@example.com");
        Backend.Server.Data.FindAccount("family@example.com").premium = true;
        AccountData.Subscription = new Subscription(true, null);
        // 10 coins is less than the 20 a type 1 building costs.
        user.coins = 10;
        var game = City();
        Assert.True(Runtime.RunUntil(() => Loaded(game), 30));

        game.ShopController.Open();
        var item = ShopItemOf(game, 1);
        Get<Button>(item, "_buyItemButton").onClick.Invoke();
        Runtime.RunSeconds(3);

        // The item shows that coins are lacking, nothing is picked or placed, and the server's
        // coins are unchanged.
        Assert.Equal(ShopItem.States.NotBuyableCoins, item.CurrentState);
        Assert.Null(game.PickableSystem.LastPickedObject);
        Assert.Empty(Get<List<CBBuildingDefinition>>(game.MapController, "_buildings"));
        Assert.Equal(10, user.coins);
    }
}
