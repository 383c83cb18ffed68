using UnityEngine;

/// <summary>Draws rows of gl.GraphData as lines over a frame (FuelTradeVC, GraphVC).</summary>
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
    }
}
