using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

/// <summary>
/// Draws rows start_array_idx to start_array_idx+lines-1 of gl.GraphData, x_points values each
/// from slot 0, as Vectrosity lines over the panel (FuelTradeVC, GraphVC): a frame with a vertical
/// grid line every x_grid_gap points, one line per row, and the y range written as labels on the
/// panel. The bottom of the range is 0, or the lowest value when one is below 0; the top is
/// y_max_value, or the highest value when y_max_value is 0.
/// </summary>
public class GraphView
{
    public int start_array_idx;
    public int lines;
    public Color line_color;
    public float line_width;
    public Color frame_color;
    public float frame_width;
    public int x_points;
    public int x_grid_gap;
    public string x_axis_label;
    public string y_axis_label;
    public long y_max_value;

    public void drawGraph(Global gl, RectTransform panel)
    {
        Rect rect = panel.rect;

        long min_value = 0;
        long max_value = y_max_value;
        for (int j = start_array_idx; j < start_array_idx + lines; j++)
        {
            for (int i = 0; i < x_points; i++)
            {
                if (y_max_value <= 0 && gl.GraphData[j, i] > max_value)
                    max_value = gl.GraphData[j, i];
                if (gl.GraphData[j, i] < min_value)
                    min_value = gl.GraphData[j, i];
            }
        }
        // A flat graph of zeros still gets a range to draw in.
        if (max_value <= min_value)
            max_value = min_value + 1;

        // With 6 points over a panel 100 wide the points stand 20 apart; a single point sits on
        // the left edge.
        float x_step = x_points > 1 ? rect.width / (x_points - 1) : 0f;

        // The frame is drawn as separate segments: the four edges, then the grid lines.
        List<Vector2> frame_points = new List<Vector2>();
        addSegment(frame_points, new Vector2(rect.xMin, rect.yMin), new Vector2(rect.xMax, rect.yMin));
        addSegment(frame_points, new Vector2(rect.xMax, rect.yMin), new Vector2(rect.xMax, rect.yMax));
        addSegment(frame_points, new Vector2(rect.xMax, rect.yMax), new Vector2(rect.xMin, rect.yMax));
        addSegment(frame_points, new Vector2(rect.xMin, rect.yMax), new Vector2(rect.xMin, rect.yMin));
        if (x_grid_gap > 0)
        {
            for (int i = x_grid_gap; i < x_points - 1; i += x_grid_gap)
            {
                float x = rect.xMin + i * x_step;
                addSegment(frame_points, new Vector2(x, rect.yMin), new Vector2(x, rect.yMax));
            }
        }
        VectorLine frame = new VectorLine("GraphFrame", frame_points, frame_width, LineType.Discrete);
        frame.SetColor(frame_color);
        frame.drawTransform = panel;
        frame.Draw();

        for (int j = start_array_idx; j < start_array_idx + lines; j++)
        {
            List<Vector2> points = new List<Vector2>(x_points);
            for (int i = 0; i < x_points; i++)
            {
                float y = rect.yMin + (float)(gl.GraphData[j, i] - min_value) / (max_value - min_value) * rect.height;
                points.Add(new Vector2(rect.xMin + i * x_step, y));
            }
            VectorLine line = new VectorLine("GraphLine" + j, points, line_width, LineType.Continuous);
            line.SetColor(line_color);
            line.drawTransform = panel;
            line.Draw();
        }

        addLabel(panel, "YMax", Currency.currency(max_value), new Vector2(rect.xMin, rect.yMax));
        addLabel(panel, "YMin", Currency.currency(min_value), new Vector2(rect.xMin, rect.yMin));
        if (!string.IsNullOrEmpty(x_axis_label))
            addLabel(panel, "XAxisLabel", x_axis_label, new Vector2(rect.center.x, rect.yMin));
        if (!string.IsNullOrEmpty(y_axis_label))
            addLabel(panel, "YAxisLabel", y_axis_label, new Vector2(rect.xMin, rect.center.y));
    }

    void addSegment(List<Vector2> points, Vector2 from, Vector2 to)
    {
        points.Add(from);
        points.Add(to);
    }

    void addLabel(RectTransform panel, string name, string text, Vector2 position)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(panel, false);
        ((RectTransform)obj.transform).anchoredPosition = position;
        obj.AddComponent<Text>().text = text;
    }
}
