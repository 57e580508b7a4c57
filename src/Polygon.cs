/*
 * Draws a polygon through a LineRenderer, turned by rotation, and samples the distance from its
 * origin to its outline along a ray each time StepForward runs; CurveDrawer adds these samples
 * into the plotted curve. The ray's crossing is found by testing each edge with Line.Cross,
 * filtered by the quadrant the ray points into. Mouse input sets rollSpeed from hold length in
 * normal mode or by fixed nudges in easy mode, and a release realigns the rotation of every
 * Polygon. getHeight gathers min and max while working is false, then maps samples onto a sine
 * between them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Polygon : MonoBehaviour
{
    public Vector3 offset;
    public Vector3[] points;//该多边形所有顶点所分配的角度严格是360度/顶点数
    //因此可以用r-rotation这个数据表示
    public float max = float.NegativeInfinity;//多边形的外接圆最高点
    public float min = float.PositiveInfinity;//外接圆最低点
    public List<Line> lines = new List<Line>();
    public bool test = true;
    public float rotation;//该多边形的旋转角度
    public float rollSpeed = 1;//该多边形旋转速度 弧度/秒
    public float mouseMulti = 0.001f;
    public float mouseGap = 0.2f;//多久算蓄力一次
    public bool working = false;
    public bool players = false;
    public bool easyMode = false;
    LineRenderer lineRenderer;
    public GameObject redPoint;
    bool mouseDown = false;//表示是否按下
    float nowHeight;//记录采样到的高度
    float mouseHoldTime;//按下多久

    // Start is called before the first frame update
    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        offset = redPoint.transform.position;
    }

    // FixedUpdate is called at a fixed rate, every physics update.
    void FixedUpdate()
    {
        Draw();
        if (mouseDown)
        {
            mouseHoldTime += Time.fixedDeltaTime;
        }
    }
    /// <summary>
    /// 计算当前外接圆到多边形上一点的距离并采样
    /// </summary>
    public void CalcCurve()
    {
        //求正弦函数与多边形交点
        var (x, y) = getCrossPoint();
        nowHeight = new Vector2(x, y).magnitude;
    }
    /// <summary>
    /// 向前采样
    /// </summary>
    public void StepForward()
    {
        if (!test)
        {
            // The angle grows by pi times the step time times the speed, so a speed of 1 gives
            // half a turn per second.
            rotation += Mathf.PI * Time.fixedDeltaTime * GetRollSpeed();
        }
        CalcCurve();
    }
    public void Draw()
    {
        //设置多边形为多边形 (因为最后一个点是首位点)
        lineRenderer.positionCount = points.Length;
        if (test)
        {
            // In test mode the outline is drawn unrotated, and the red point marks the crossing
            // itself.
            lineRenderer.SetPositions(points.Select(point => rotatePoint(point, 0) + offset).ToArray());
        }
        else
        {
            lineRenderer.SetPositions(points.Select(point => rotatePoint(point, rotation) + offset).ToArray());
        }
        if (redPoint != null)
        {
            if (!test)
            {
                // Outside test mode the red point is placed straight above its parent at the
                // sampled distance, so it traces the height.
                redPoint.transform.localPosition = new Vector3(0, nowHeight, 0);
            }
            else
            {
                var (x, y) = getCrossPoint();
                redPoint.transform.position = new Vector3(x, y, redPoint.transform.position.z) + offset;
            }

        }
    }
    void combineLine()
    {
        lines.Clear();
        // With n points this builds n-1 edges from consecutive pairs, so a closed outline needs
        // its first point repeated at the end.
        for (int i = 0; i < points.Length - 1; i++)
        {
            lines.Add(new Line
            {
                start = points[i],
                end = points[i + 1]
            });
        }
    }
    /// <summary>
    /// 旋转point arc度
    /// </summary>
    /// <param name="point"></param>
    /// <param name="arc"></param>
    /// <returns></returns>
    Vector3 rotatePoint(Vector3 point, float arc)
    {
        // This is the standard counter-clockwise 2D rotation; z is dropped to 0.
        return new Vector3(point.x * Mathf.Cos(arc) - point.y * Mathf.Sin(arc), point.x * Mathf.Sin(arc) + point.y * Mathf.Cos(arc));
    }
    (float,float) getCrossPoint()
    {
        float k = float.PositiveInfinity;
        // The ray points at pi/2 minus rotation, which is up turned clockwise by rotation. This
        // matches sampling straight up on the outline after it has been turned counter-clockwise.
        float y = Mathf.Sin(-rotation + Mathf.PI / 2f);
        float x = Mathf.Cos(-rotation + Mathf.PI / 2f);
        if (x != 0)
        {
            k = y / x;
        }
        else
        {
            if (y > 0)
            {
                k = float.PositiveInfinity;
            }
            else
            {
                k = float.NegativeInfinity;
            }
        }
        combineLine();
        bool res;
        float answer;
        象限 p = 象限.p1;
        float rotate = -rotation + Mathf.PI / 2f;
        // The angle is wrapped into the range 0 to 2 pi, then split into quarter turns. For
        // example, a rotation of pi/4 gives pi/4 / (pi/2) = 0.5, which is floored to 0, so p1.
        while (rotate > Mathf.PI * 2)
        {
            rotate -= Mathf.PI * 2;
        }
        while (rotate < 0)
        {
            rotate += Mathf.PI * 2;
        }
        p = (象限)Mathf.FloorToInt(rotate / (Mathf.PI / 2f));
        // The first edge that crosses the ray within its own bounds and quadrant wins; the point
        // returned is x and x times k.
        foreach (var item in lines)
        {
            (res, answer) = item.Cross(k, p);
            if(res)
            {
                if (k == 0)
                {
                    return (0, answer);
                }
                return (answer,answer * k);
            }
        }
        return (28,39);
    }
    /// <summary>
    /// 获取当前状态下的多边形状态
    /// </summary>
    /// <returns></returns>
    public float getHeight()
    {
        // While working, a sample is mapped through sin((t - 0.5) * 2pi), where t is its position
        // between min and max: t=0.25 gives sin(-pi/2) = -1, and t=0, 0.5 or 1 all give 0.
        if (!working)
        {
            if (nowHeight > max)
            {
                max = nowHeight;
            }
            if (nowHeight < min)
            {
                min = nowHeight;
            }
            return nowHeight;
        }
        else
        {
            return Mathf.Sin(((nowHeight - min) / (max - min) - 0.5f) * 2 * Mathf.PI);
        }
    }
    private void OnMouseDown()
    {
        mouseDown = true;
        mouseHoldTime = 0;
    }
    private void OnMouseUp()
    {
        mouseDown = false;
        if (!easyMode)
        {
            // For a hold of 0.5s with mouseGap 0.2, floor(2.5) = 2, so the speed becomes 2 * 0.001
            // = 0.002.
            rollSpeed = GetHoldTime() * mouseMulti;
        }
        else
        {
            // In easy mode each click nudges the speed by mouseMulti; holding LeftCommand or
            // LeftShift makes the nudge negative.
            if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.LeftShift))
            {
                rollSpeed -= mouseMulti;
            }
            else
            {
                rollSpeed += mouseMulti;
            }
        }
        // Every Polygon in the scene gets the same rotation, the hold time or 0, so all shapes
        // stay in phase.
        foreach (var polygon in GameObject.FindObjectsOfType<Polygon>())
        {
            if (!easyMode)
            {
                polygon.rotation = mouseHoldTime;
            }
            else
            {
                polygon.rotation = 0;
            }
        }
    }
    float GetRollSpeed()
    {
       if(!easyMode)
        {
            // While the button is held in normal mode, the speed follows the growing hold count
            // live instead of the stored rollSpeed.
            return mouseDown ? GetHoldTime() * mouseMulti : rollSpeed;
        }
        return rollSpeed;
    }
    float GetHoldTime()
    {
        // This counts whole mouseGap intervals held and returns the count as a float.
        return Mathf.FloorToInt(mouseHoldTime / mouseGap);
    }
}
/// <summary>
/// 区分象限，用于计算相交点（1,2）为y = x
/// </summary>
public enum 象限
{
    /// <summary>
    /// p1 to p4 are quarter turns 0 to 3, counted counter-clockwise from +x, matching the index
    /// cast in getCrossPoint.
    /// </summary>
    p1,
    p2,
    p3,
    p4
}
/// <summary>
/// One polygon edge, tested against the ray y = kx through the origin.
/// </summary>
[System.Serializable]
public class Line//直线
{
    public Vector2 start, end;
    public (bool,float) Cross(float k,象限 p)
    {
        float y;
        float k2 = 0;
        float b = 0;
        var dis = start - end;
        if (dis.x != 0)
        {
            // k2 and b are the edge's slope and intercept; a vertical edge keeps k2 at 0.
            k2 = dis.y / dis.x;
        }
        if (k2 != 0)
        {
            b = start.y - start.x * k2;
        }
        else
        {
            b = start.y;
        }
        // Solving kx = k2x + b gives x = b/(k - k2); for a vertical edge x is the edge's own x.
        // This value is stored in y.
        y = dis.x != 0 ? b / (k - k2) : start.x;
        bool res = false;
        if (start.x > end.x)
        {
            res = y >= end.x && y <= start.x;
        }
        else
        {
            res = y <= end.x && y >= start.x;
        }
        // The y range check is skipped for a horizontal edge, whose y is already fixed.
        if (start.y > end.y)
        {
            res &= y * k >= end.y && y * k <= start.y;
        }
        else if (start.y < end.y)
        {
            res &= y * k <= end.y && y * k >= start.y;
        }
        if (res)
        {
            // The quadrant filter keeps only the half of the line the ray points along; p2, for
            // example, needs x < 0 and y > 0.
            switch (p)
            {
                case 象限.p1:
                    res = y > 0 && k * y > 0;
                    break;
                case 象限.p2:
                    res = y < 0 && k * y > 0;
                    break;
                case 象限.p3:
                    res = y < 0 && k * y < 0;
                    break;
                case 象限.p4:
                    res = y > 0 && k * y < 0;
                    break;
                default:
                    break;
            }
        }
        return (res,y);
    }
}
