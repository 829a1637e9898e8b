/*
 * Tests a Bezier spline's control points, point modes, looping and handle editing, and the
 * walkers, decorators and camera that follow it. The helper starts from the spline's reset line
 * and bends its end point. Its control point 2 then moves by the same offset, from (3,0,0) to
 * (2,0,3), because moving an anchor drags its handle. The expected positions below are traced from
 * those points.
 */
using UnityEngine;
using Xunit;

public class SplineTests
{
    public SplineTests ()
    {
        World.Reset ();
    }

    // The editor's reset, (1,0,0) to (4,0,0), with its end bent to (3,0,3): it sets off along +x,
    // turns to +z halfway and ends along +x.
    static BezierSpline Spline (bool bend = true)
    {
        BezierSpline spline = World.Add<BezierSpline> ("Spline");
        spline.Reset ();
        if (bend)
            spline.SetControlPoint (3, new Vector3 (3, 0, 3));
        return spline;
    }

    [Fact]
    public void WalkersDecoratorsAndTheCameraFollowTheSpline ()
    {
        BezierSpline spline = Spline ();
        // The end anchor moved by (-1,0,3), and handle 2 moved with it from (3,0,0) to (2,0,3).
        Assert.Equal (new Vector3 (2, 0, 3), spline.GetControlPoint (2));
        SplineWalker walker = World.Add<SplineWalker> ("Walker");
        walker.Spline = spline;
        walker.duration = 2;
        walker.mode = SplineWalkerMode.PingPong;
        walker.lookForward = true;
        CameraPosition camera = World.Add<CameraPosition> ("Camera");
        camera.spline = spline;
        camera.positionOffset = new Vector3 (0, 1, 0);
        camera.Progress = 1.5f;
        Transform item = Engine.Prefab ("Item").transform;
        SplineDecorator decorator = null;
        Engine.Build (() =>
        {
            decorator = World.Add<SplineDecorator> ("Decorator");
            decorator.spline = spline;
            decorator.frequency = 3;
            decorator.items = new[] { item };
        });

        Assert.Equal (3, decorator.transform.childCount);
        Assert.Equal (new Vector3 (1, 0, 0), decorator.transform.GetChild (0).position);
        Assert.Equal (spline.GetPoint (0.5f), decorator.transform.GetChild (1).position);
        Assert.Equal (new Vector3 (3, 0, 3), decorator.transform.GetChild (2).position);

        // After 1 s of a 2 s walk, the walker is at t = 0.5.
        World.Run (1);
        Assert.Equal (spline.GetPoint (0.5f), walker.transform.position);
        Assert.Equal (1, camera.Progress);
        Assert.Equal (new Vector3 (3, 1, 3), camera.transform.position);

        // Facing along the path: mostly +z at the turn.
        Assert.True (Vector3.Dot (walker.transform.forward, new Vector3 (0, 0, 1)) > 0.9f);
        Assert.Equal (spline.GetDirection (0.5f), walker.transform.forward);

        // At 2.5 s in PingPong mode, the walker reached the end at 2 s and has gone 0.5 s back,
        // which puts it at t = 0.75.
        World.Run (1.5f);
        Assert.Equal (spline.GetPoint (0.75f), walker.transform.position);
        Assert.Equal (spline.GetDirection (0.75f), walker.transform.forward);
    }

    [Fact]
    public void VelocityIsTheCurvesDerivativeByDistance ()
    {
        BezierSpline spline = Spline ();
        // At t = 0 the cubic derivative is 3 × (P1 − P0) = 3 × (1,0,0). At t = 1 it is 3 × (P3 −
        // P2) = 3 × ((3,0,3) − (2,0,3)). Both give (3,0,0).
        Assert.Equal (new Vector3 (3, 0, 0), spline.GetVelocity (0));
        Assert.Equal (new Vector3 (3, 0, 0), spline.GetVelocity (1));
        Vector3 middle = Bezier.GetFirstDerivative (new Vector3 (1, 0, 0), new Vector3 (2, 0, 0), new Vector3 (2, 0, 3), new Vector3 (3, 0, 3), 0.5f);
        Assert.True (Vector3.Dot (middle.normalized, spline.GetDirection (0.5f)) > 0.99f);
        spline = Spline (false);
        // The unbent spline runs straight from (1,0,0) to (4,0,0), so its length is 3.
        Assert.Equal (3, spline.GetSplineLength (), 0.01f);
        spline.SetControlPoint (3, new Vector3 (5, 0, 0));
        Assert.Equal (new Vector3 (5, 0, 0), spline.GetPoint (1));
    }

    [Theory]
    [InlineData (SplineWalkerMode.Once, 1)]
    [InlineData (SplineWalkerMode.Loop, 0.25f)]
    [InlineData (SplineWalkerMode.PingPong, 0.75f)]
    public void WalkerModesAtTheEnd (SplineWalkerMode mode, float progress)
    {
        BezierSpline spline = Spline ();
        SplineWalker walker = World.Add<SplineWalker> ("Walker");
        walker.Spline = spline;
        walker.duration = 1;
        walker.mode = mode;
        // With a 1 s duration and 1.25 s of running, Once stops at 1, Loop wraps to 0.25, and
        // PingPong turns back to 0.75.
        World.Run (1.25f);
        Assert.Equal (spline.GetPoint (progress), walker.transform.localPosition);
    }

    [Fact]
    public void ModesKeepTheHandlesOnALine ()
    {
        BezierSpline spline = Spline (false);
        spline.AddCurve ();
        // AddCurve appends three points that continue one unit apart along x: (5,0,0), (6,0,0) and
        // (7,0,0).
        Assert.Equal (7, spline.ControlPointCount);
        Assert.Equal (new Vector3 (7, 0, 0), spline.GetControlPoint (6));

        // Free leaves the other handle; Aligned keeps its length; Mirrored mirrors it.
        spline.SetControlPoint (2, new Vector3 (4, 0, -1));
        Assert.Equal (new Vector3 (5, 0, 0), spline.GetControlPoint (4));
        // Handles 2 and 4 share anchor 3, so a mode set on one applies to both. Aligned mode turns
        // handle 4 opposite to (0,0,−1) and keeps its length of 1, giving (4,0,1).
        spline.SetControlPointMode (2, BezierControlPointMode.Aligned);
        Assert.Equal (BezierControlPointMode.Aligned, spline.GetControlPointMode (4));
        Assert.Equal (new Vector3 (4, 0, 1), spline.GetControlPoint (4));
        spline.SetControlPointMode (4, BezierControlPointMode.Mirrored);
        spline.SetControlPoint (4, new Vector3 (6, 0, 0));
        // The mirrored handle is 2 × anchor − handle 4 = (8,0,0) − (6,0,0) = (2,0,0).
        Assert.Equal (new Vector3 (2, 0, 0), spline.GetControlPoint (2));

        // Moving an anchor drags its handles.
        spline.SetControlPoint (3, new Vector3 (4, 1, 0));
        Assert.Equal (new Vector3 (2, 1, 0), spline.GetControlPoint (2));
        Assert.Equal (new Vector3 (6, 1, 0), spline.GetControlPoint (4));
    }

    [Fact]
    public void LoopJoinsTheEndsAndHandlesAreAddedAndRemoved ()
    {
        BezierSpline spline = Spline ();
        spline.Loop = true;
        // Setting Loop makes the last anchor equal the first, (1,0,0).
        Assert.Equal (new Vector3 (1, 0, 0), spline.GetControlPoint (3));
        spline.SetControlPoint (0, new Vector3 (0, 0, 0));
        Assert.Equal (new Vector3 (0, 0, 0), spline.GetControlPoint (3));
        // Moving anchor 0 by (−1,0,0) drags handle 1 from (2,0,0) to (1,0,0).
        Assert.Equal (new Vector3 (1, 0, 0), spline.GetControlPoint (1));
        spline.Loop = false;

        spline.AddHandleAt (1);
        Assert.Equal (7, spline.ControlPointCount);
        // After the insertion, the former end (0,0,0) sits at index 6. The new anchor is at index
        // 3, with handles one unit on either side along x.
        Assert.Equal (new Vector3 (0, 0, 0), spline.GetControlPoint (6));
        Assert.Equal (new Vector3 (0, 0, 0), spline.GetControlPoint (3));
        Assert.Equal (new Vector3 (-1, 0, 0), spline.GetControlPoint (2));
        Assert.Equal (new Vector3 (1, 0, 0), spline.GetControlPoint (4));

        spline.RemoveHandleAt (4);
        // Removing at index 4 takes out the three inserted points, leaving four points with the
        // end anchor back at index 3.
        Assert.Equal (4, spline.ControlPointCount);
        Assert.Equal (new Vector3 (0, 0, 0), spline.GetControlPoint (3));
    }
}
