/*
 * Each test adds a standalone component to the scene, runs one or more frames and checks what it
 * produced: log lines, GUI labels, child objects or positions.
 */
using System.Linq;
using UnityEngine;

/// <summary>The parts that a scene is offered on their own.</summary>
public class PartsTests : GameTest
{
    [Fact]
    public void TheAdsTestScreenCallsEachButtonsFeatureAndHearsTheReward()
    {
        New<CyraTo.C_OnGUI>("AdsTest");
        Host.Frame();
        // Each tuple holds a GUI click point and the YManager call text that the click must add to
        // the Log.
        var buttons = new (float x, float y, string feature)[]
        {
            (10, 200, "RateApp"), (10, 380, "OpenSite"), (10, 560, "MoreGames"), (10, 740, "ToastShow 1 Toast test"),
            (330, 200, "BannerShow"), (330, 380, "BannerHide"), (330, 560, "BannerSetBackground True"),
            (330, 740, "BannerSetBackgroundColor"), (330, 920, "BannerSetGravity"), (650, 200, "InterstitialShow"),
            (1610, 10, "PopupsShow title ok\n"), (1610, 200, "PopupsShow title ok cancel\n"),
            (1610, 380, "PopupsShow title ok cancel laiter"), (1610, 560, "AppTryExit")
        };
        foreach (var (x, y, feature) in buttons)
        {
            Host.ClickGui(new Vector2(x, y));
            Host.Frame();
            Assert.Contains("YManager." + feature, Log.ToString());
        }

        // Once both of these clicks are done, the reward key and value are logged and there is
        // exactly one line that begins YManager.RewardShow.
        Host.ClickGui(new Vector2(970, 200));
        Host.Frame();
        Assert.Contains("REWARDED FINISH -> key=rewardKeyTest value=rewardValueTest", Log.ToString());
        Host.ClickGui(new Vector2(1290, 200));
        Host.Frame();
        Assert.Equal(1, Log.ToString().Split('\n').Count(l => l.StartsWith("YManager.RewardShow")));
    }

    [Fact]
    public void TheFpsLabelShowsTheSmoothedFrameTimeAndRate()
    {
        New<MobileUtilsScript>("Fps");
        Host.Run(2f);
        // After 2 s of host frames, the single label reads 16.7 ms (60 fps).
        Assert.Equal(new[] { "16.7 ms (60 fps)" }, Host.GuiLabels);
    }

    [Fact]
    public void TheGridSpawnerFillsTheCircleWithJitteredCopiesAndBuildsAgainOnUpdate()
    {
        var spawner = New<GridSpawner>("Grid");
        spawner.spacing = 1f;
        spawner.minSpacing = 0.6f;
        spawner.numColumns = 4;
        spawner.spawnTransform = New<Transform>("Flower");
        Host.Frame();

        // Each of the 11 children lies within 0.2 of an integer cell, and that cell lies within 2
        // of (2, 2).
        var first = spawner.transform.Cast<Transform>().ToList();
        Assert.Equal(11, first.Count);
        foreach (var child in first)
        {
            var cell = new Vector3((float)System.Math.Round(child.position.x), (float)System.Math.Round(child.position.y), 0f);
            Assert.InRange(Mathf.Abs(child.position.x - cell.x), 0f, 0.2f);
            Assert.InRange(Mathf.Abs(child.position.y - cell.y), 0f, 0.2f);
            Assert.True(Vector3.Distance(cell, new Vector3(2f, 2f, 0f)) <= 2f);
        }
        // The spawner draws its three settings as GUI labels.
        Assert.Equal(new[] { "minSpacing: 0.6", "spacing: 1", "numColumns: 4" }, Host.GuiLabels);

        // Setting update rebuilds the copies: 11 new children, none of them shared with the first
        // set, and the flag is cleared.
        spawner.update = true;
        Host.Frame();
        var second = spawner.transform.Cast<Transform>().ToList();
        Assert.Equal(11, second.Count);
        Assert.Empty(second.Intersect(first));
        Assert.False(spawner.update);
    }

    [Fact]
    public void TheGardenGeneratorPlacesItsPrefabOnDistinctCellsOfTheHexGrid()
    {
        var grid = New<HexGrid>("Garden");
        grid.X = 3;
        grid.Y = 2;
        grid.Radius = 0.5f;
        // With X 3, Y 2 and radius 0.5 there are 6 cells. The first three are 0.5 apart on x and
        // switch between y 0 and 0.8660254, which is 0.5 times the square root of 3.
        var cells = grid.GenerateGrid();
        Assert.Equal(6, cells.Count);
        Assert.True(cells[0] == new Vector3(0f, 0f, 0f));
        Assert.True(cells[1] == new Vector3(0.5f, 0.8660254f, 0f));
        Assert.True(cells[2] == new Vector3(1f, 0f, 0f));

        var generator = grid.gameObject.AddComponent<GardenGenerator>();
        generator.Prefab = New<Transform>("Bush").gameObject;
        generator.Prefab.SetActive(false);
        generator.Count = 4;
        // With Count 4, Generate places four active bushes on four different cells. After a second
        // Generate and a frame there are still four children, so the earlier bushes are gone.
        generator.Generate();
        var bushes = grid.transform.Cast<Transform>().ToList();
        Assert.Equal(4, bushes.Count);
        Assert.All(bushes, b => Assert.True(b.gameObject.activeSelf));
        Assert.Equal(4, bushes.Select(b => cells.FindIndex(c => c == b.position)).Where(i => i >= 0).Distinct().Count());

        generator.Generate();
        Host.Frame();
        Assert.Equal(4, grid.transform.childCount);
    }

    [Fact]
    public void ScreenEdgesPlaceTheBordersAtTheLeftOrRightEdge()
    {
        MainCamera();
        var left = New<BorderFit>("LeftBorder");
        var edge = -16f / 9f;
        Assert.Equal(edge, BorderFit.PositionX, 4);
        Assert.Equal(16f / 9f / 1.78f, GeneralSettings.ScreenDifference, 4);
        Assert.Equal(edge, left.transform.position.x, 4);

        var right = new GameObject("RightBorder");
        right.SetActive(false);
        var fit = right.AddComponent<BorderFit>();
        // Anchor is set through Set while the object is inactive, and it is activated only
        // afterwards. The right edge comes out at 16/9 plus 1.78, and the ScreenDifference of 5 is
        // left as it was.
        Set(fit, "Anchor", TextAnchor.MiddleRight);
        fit.Multiplier = 2f;
        GeneralSettings.ScreenDifference = 5f;
        right.SetActive(true);
        Assert.Equal(-edge + 1.78f, right.transform.position.x, 4);
        Assert.Equal(5f, GeneralSettings.ScreenDifference);

        var rightAuto = New<BorderAuto>("RightAuto");
        // m_addPosX is added to the edge: the right one lands at 16/9 - 0.5 and the left one, with
        // m_isLeft, at -16/9 + 0.25.
        Set(rightAuto, "m_addPosX", -0.5f);
        var leftAuto = New<BorderAuto>("LeftAuto");
        Set(leftAuto, "m_addPosX", 0.25f);
        Set(leftAuto, "m_isLeft", true);
        Host.Frame();
        Assert.Equal(-edge - 0.5f, rightAuto.transform.position.x, 4);
        Assert.Equal(edge + 0.25f, leftAuto.transform.position.x, 4);
    }

    [Fact]
    public void TheCameraGlidesAtItsSpeedAndRunsTheActionOnArrival()
    {
        var camera = MainCamera();
        var manager = New<CameraManager>("CameraManager");
        manager.Speed = 2f;
        Host.Frame();
        var arrived = 0;
        // At speed 2 the camera covers about 0.5 in 0.25 s and reaches (1, 0, -10) within 0.75 s,
        // running the action once. MoveToStart then returns it to (0, 0, -10) and runs its own
        // action.
        manager.MoveCamera(new Vector3(1f, 0f, -10f), () => arrived++);
        Host.Run(0.25f);
        Assert.InRange(camera.transform.position.x, 0.45f, 0.55f);
        Assert.Equal(0, arrived);
        Host.Run(0.5f);
        Assert.Equal(new Vector3(1f, 0f, -10f), camera.transform.position);
        Assert.Equal(1, arrived);

        manager.MoveToStart(() => arrived++);
        Host.Run(0.6f);
        Assert.Equal(new Vector3(0f, 0f, -10f), camera.transform.position);
        Assert.Equal(2, arrived);
    }
}
