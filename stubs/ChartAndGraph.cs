// Stand-in for the Chart And Graph plug-in (namespace ChartAndGraph): a GraphChart whose DataSource
// keeps each category's curve points in a list; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace ChartAndGraph
{
    public struct DoubleVector2
    {
        public double x;
        public double y;

        public DoubleVector2(double x, double y) { this.x = x; this.y = y; }
    }

    public class GraphChart : MonoBehaviour
    {
        GraphData m_DataSource = new GraphData();

        public GraphData DataSource => m_DataSource;
    }

    public class GraphData
    {
        public class Category
        {
            public readonly List<DoubleVector2> points = new List<DoubleVector2>();
            public bool bezier;
            public float smoothing;
        }

        readonly Dictionary<string, Category> m_Categories = new Dictionary<string, Category>();
        int m_Batches;

        public void StartBatch() { m_Batches++; }

        public void EndBatch() { if (m_Batches > 0) m_Batches--; }

        public void ClearAndMakeBezierCurve(string category)
        {
            var c = Get(category);
            c.points.Clear();
            c.bezier = true;
            c.smoothing = 0f;
        }

        public void SetCurveInitialPoint(string category, double x, double y)
        {
            var c = Get(category);
            c.points.Clear();
            c.points.Add(new DoubleVector2(x, y));
        }

        public void AddLinearCurveToCategory(string category, DoubleVector2 toPoint, int pageSize = -1)
        {
            var c = Get(category);
            c.points.Add(toPoint);
            if (pageSize > 0 && c.points.Count > pageSize) c.points.RemoveRange(0, c.points.Count - pageSize);
        }

        public void MakeCurveCategorySmooth(string category, float strength)
        {
            Get(category).smoothing = strength;
        }

        Category Get(string category)
        {
            if (!m_Categories.TryGetValue(category, out var c)) m_Categories[category] = c = new Category();
            return c;
        }
    }
}
