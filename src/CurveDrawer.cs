/*
 * On each physics step, advances every assigned polygon several times and appends one combined
 * height per step to CurveData. It then pushes all 1500 positions to this object's LineRenderer.
 */
using UnityEngine;

public class CurveDrawer : MonoBehaviour
{
    public const int DefaultPeriod = 3;
    public const float DefaultRange = 300;
    public CurveData curveData = new CurveData();
    public Vector3 offset;
    public bool IsTest = false;
    public Polygon[] polygons;
    float totalHeight;
    /// <summary>
    /// The phase step is sized so that the test sine wave fits exactly 3 periods into the 1500
    /// points.
    /// </summary>
    float k = Mathf.PI * 2 * DefaultPeriod / CurveData.CurveLength;
    float periodCount;
    LineRenderer lineRenderer;
    // Start is called before the first frame update
    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.positionCount = CurveData.CurveLength;
        // Fills the whole history before the first draw, so the curve starts at full length.
        for (int i = 0; i < CurveData.CurveLength; i++)
        {
            StepForward();
        }
        lineRenderer.SetPositions(curveData.GetPoints(offset));
    }

    // FixedUpdate is called at a fixed rate, every physics update.
    void FixedUpdate()
    {
        // Ten samples per physics tick means the drawn curve moves ten points per tick.
        for (int i = 0; i < CurveData.SpeedMulti; i++)
        {
            StepForward();
        }
        lineRenderer.SetPositions(curveData.GetPoints(offset));
    }
    public void StepForward()
    {
        periodCount += k;
        totalHeight = 0;
        foreach (var item in polygons)
        {
            item.StepForward();
            totalHeight += item.getHeight();
        }
        if(IsTest)
        {
            curveData.AddPoint(Mathf.Sin(periodCount));
            return;
        }
        // The sum is divided by 4 whatever the number of polygons in the array.
        curveData.AddPoint(totalHeight / 4);
    }
}
