/*
 * Checks Polygon, CurveDrawer and CurveData through the example's Engine and the Input key sets.
 * Each test that uses the scene begins with Engine.Load, which clears every object and builds a
 * fresh scene, because all engine state is static. Sample puts a polygon in test mode at a chosen
 * rotation, so getHeight can be read without running frames. SquareHeight gives the square's
 * expected height, and AssertPosition compares x and y to four decimals.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// the stand-in engine's state is static: every test is in this one class, which xunit runs in turn
public class GameTests
{
    /// <summary>
    /// Looked up on each use, since a scene load replaces the square.
    /// </summary>
    static Polygon Square => Engine.polygons[1];

    // the distance from the centre to the square's upper right edge, along the angle PI/2 - rotation
    static float SquareHeight(float rotation) => 1 / (MathF.Cos(MathF.PI / 2 - rotation) + MathF.Sin(MathF.PI / 2 - rotation));

    static void Sample(Polygon polygon, float rotation)
    {
        polygon.test = true;
        polygon.rotation = rotation;
        polygon.CalcCurve();
    }

    static void AssertPosition(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 4);
        Assert.Equal(expected.y, actual.y, 4);
    }

    [Fact]
    public void SceneKeysLoadTheirScenes()
    {
        Engine.Load("Easy1");
        var polygon = Square;
        // A shift press keeps the same square, so no scene load ran.
        Engine.Key(KeyCode.LeftShift);
        Assert.Same(polygon, Square);
        Engine.Key(KeyCode.Q);
        Assert.Equal("Main1", SceneManager.activeScene);
        Engine.Key(KeyCode.D);
        Assert.Equal("Easy3", SceneManager.activeScene);
        Assert.True(Square.easyMode);
    }

    [Fact]
    public void FixedUpdateDrawsTheOutlineAndTheRedPoint()
    {
        Engine.Load("Main1");
        Engine.Frame();
        var outline = Square.GetComponent<LineRenderer>();
        var centre = new Vector3(-1.5f, 2);
        Square.rotation = 0.5f;
        Square.gameObject.SendMessage("FixedUpdate");
        Assert.Equal(5, outline.positionCount);
        // The top corner (0,1) turned 0.5 counterclockwise is (-sin 0.5, cos 0.5); the five points
        // are four corners plus the repeat of the first.
        AssertPosition(new Vector3(-MathF.Sin(0.5f), MathF.Cos(0.5f)) + centre, outline.GetPosition(0));
        AssertPosition(centre + new Vector3(0, Square.getHeight()), Square.redPoint.transform.position);

        // In test mode the outline is expected unturned, and the red point SquareHeight(0.5) from
        // the centre along angle PI/2 - 0.5.
        Square.test = true;
        Square.gameObject.SendMessage("FixedUpdate");
        AssertPosition(new Vector3(-1, 0) + centre, outline.GetPosition(1));
        float height = SquareHeight(0.5f);
        AssertPosition(new Vector3(height * MathF.Sin(0.5f), height * MathF.Cos(0.5f)) + centre, Square.redPoint.transform.position);
    }

    [Fact]
    public void HeightIsLearntThenNormalised()
    {
        Engine.Load("Main1");
        Sample(Square, 0.8f);
        Assert.Equal(SquareHeight(0.8f), Square.getHeight(), 5);
        Sample(Square, 0.5f);
        // After this call, max is expected at 0.5's larger height and min at 0.8's.
        Square.getHeight();
        Assert.Equal(SquareHeight(0.5f), Square.max, 5);
        Assert.Equal(SquareHeight(0.8f), Square.min, 5);

        Square.working = true;
        // With working set, the sample is scaled to 0 to 1 between min and max and then put
        // through sin((n - 0.5) * 2 PI); 0.65 lies between the two, so min stays.
        Sample(Square, 0.65f);
        float normal = (SquareHeight(0.65f) - Square.min) / (Square.max - Square.min);
        Assert.Equal(MathF.Sin((normal - 0.5f) * 2 * MathF.PI), Square.getHeight(), 3);
        Assert.Equal(SquareHeight(0.8f), Square.min, 5);
    }

    // Line.Cross: the hexagon's vertical edges won whatever the direction; at 3.5 the triangle's
    // horizontal edge missed its exact y check and the fallback (28, 39) came back
    [Theory]
    [InlineData(0, 2.0f, 0.8630f)]
    [InlineData(3, 0.5f, 0.8663f)]
    [InlineData(3, 3.0f, 0.9333f)]
    [InlineData(0, 3.5f, 0.5339f)]
    public void HeightLiesOnTheOutline(int index, float rotation, float height)
    {
        Engine.Load("Main1");
        // Each row gives a polygon index (0 the triangle, 3 the hexagon), a rotation and the
        // expected height.
        Sample(Engine.polygons[index], rotation);
        Assert.Equal(height, Engine.polygons[index].getHeight(), 4);
    }

    [Fact]
    public void HoldingTheMouseChargesTheRollSpeed()
    {
        Engine.Load("Main1");
        Engine.Frame();
        Square.gameObject.SendMessage("OnMouseDown");
        // 55 frames at fixedDeltaTime 0.02 make the 1.1 expected as every polygon's rotation, the
        // held square's included.
        for (int i = 0; i < 55; i++)
        {
            Engine.Frame();
        }
        Square.gameObject.SendMessage("OnMouseUp");
        Assert.Equal(5 * Square.mouseMulti, Square.rollSpeed);
        Assert.Equal(1, Engine.polygons[0].rollSpeed);
        Assert.All(Engine.polygons, polygon => Assert.Equal(1.1f, polygon.rotation, 4));
    }

    [Fact]
    public void EasyClicksStepTheRollSpeed()
    {
        Engine.Load("Easy2");
        Engine.Frame();
        Square.gameObject.SendMessage("OnMouseDown");
        Square.gameObject.SendMessage("OnMouseUp");
        Assert.Equal(1 + Square.mouseMulti, Square.rollSpeed);
        Assert.All(Engine.polygons, polygon => Assert.Equal(0, polygon.rotation));

        // From 1 + mouseMulti, two shifted releases step down to 1 - mouseMulti; the Clear keeps
        // the held key from reaching later tests.
        Input.held.Add(KeyCode.LeftShift);
        Square.gameObject.SendMessage("OnMouseUp");
        Square.gameObject.SendMessage("OnMouseUp");
        Input.held.Clear();
        Assert.Equal(1 - Square.mouseMulti, Square.rollSpeed, 5);
    }

    [Fact]
    public void CurveDrawsTheAverageHeight()
    {
        Engine.Load("Main1");
        foreach (var polygon in Engine.polygons)
        {
            Sample(polygon, 0.5f);
        }
        Engine.Frame();
        var curve = Engine.curve.GetComponent<LineRenderer>();
        Assert.Equal(CurveData.CurveLength, curve.positionCount);
        // The newest point sits at x -7.5, with y the mean of the four heights plus the offset -2.
        AssertPosition(new Vector3(-7.5f, Engine.polygons.Sum(polygon => polygon.getHeight()) / 4 - 2), curve.GetPosition(0));

        Engine.curve.IsTest = true;
        // Kept to check that the point shifted to index SpeedMulti is unchanged.
        float newest = curve.GetPosition(0).y;
        Engine.Frame();
        // Start's CurveLength steps and two FixedUpdates of SpeedMulti steps each
        float k = Mathf.PI * 2 * CurveDrawer.DefaultPeriod / CurveData.CurveLength;
        Assert.Equal(MathF.Sin(k * (CurveData.CurveLength + 2 * CurveData.SpeedMulti)) - 2, curve.GetPosition(0).y, 3);
        Assert.Equal(MathF.Sin(k * (CurveData.CurveLength + CurveData.SpeedMulti + 1)) - 2, curve.GetPosition(CurveData.SpeedMulti - 1).y, 3);
        Assert.Equal(newest, curve.GetPosition(CurveData.SpeedMulti).y);
    }

    [Fact]
    public void CurveDataKeepsTheNewestPointsAndDropsSpikes()
    {
        var data = new CurveData();
        // CurveLength + 2 values go in, so the oldest one kept is i = 2, which is 0.002 at x 7.49;
        // the spike 11 is expected back as 1.5, the y of points[1].
        for (int i = 0; i <= CurveData.CurveLength; i++)
        {
            data.AddPoint(i / 1000f);
        }
        data.AddPoint(11);
        var points = data.GetPoints(new Vector3(0, -2));
        Assert.Equal(CurveData.CurveLength, points.Length);
        AssertPosition(new Vector3(-7.5f, 1.5f - 2), points[0]);
        AssertPosition(new Vector3(-7.49f, 1.5f - 2), points[1]);
        AssertPosition(new Vector3(7.49f, 0.002f - 2), points[CurveData.CurveLength - 1]);
    }
}
