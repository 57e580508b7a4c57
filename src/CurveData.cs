/*
 * Keeps a history of at most 1500 heights, newest first, and turns it into line positions on a
 * fixed x grid that the curve is drawn along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CurveData
{
    public const int CurveLength = 1500;
    List<float> Points = new List<float>();
    public const int SpeedMulti = 10;

    public CurveData()
    {
        float gap = 0.01f;

        for (int i = 0; i < CurveLength; i++)
        {
            // The x positions run from -7.5 to 7.49 in steps of 0.01 and never change; only their
            // y values are rewritten later.
            list.Add(new Vector3(i * gap - 7.5f, 0));
        }
    }

    List<Vector3> list = new List<Vector3>();
    public void AddPoint(float height)
    {
        // When the history is full, the oldest height at the end is dropped, so the newest always
        // sits at index 0 and the curve scrolls.
        if (Points.Count == CurveLength)
        {
            Points.RemoveAt(CurveLength - 1);
        }
        // A height above 10 is replaced by the previous newest value, which flattens such spikes.
        if (height > 10 && Points.Count > 0)
        {
            height = Points[0];
        }
        Points.Insert(0, height);
    }
    public Vector3[] GetPoints(Vector3 offset)
    {
        for (int i = 0; i < CurveLength; i++)
        {
            if (Points.Count <= i)
            {
                break;
            }
            // Only the filled slots are updated, so before 1500 samples the tail keeps its earlier
            // y values.
            list[i] = new Vector3(list[i].x, Points[i]) + offset;
        }
        return list.ToArray();
    }
}
