using UnityEngine;

/// <summary>
/// The mean of the last count values added.
/// </summary>
public class AverageVector2
{
    private Vector2[] m_values;
    private int m_cursor = 0;

    public AverageVector2(int count)
    {
        m_values = new Vector2[count];
    }

    public void AddValue(Vector2 value)
    {
        m_values[m_cursor] = value;
        ++m_cursor;
        if (m_cursor == m_values.Length)
            m_cursor = 0;
    }

    public Vector2 Average()
    {
        Vector2 sum = Vector2.zero;
        foreach (Vector2 value in m_values)
            sum += value;
        return sum / m_values.Length;
    }

    /// <summary>
    /// Fills every slot with value, so the average is value until new ones are added.
    /// </summary>
    public void Reset(Vector2 value)
    {
        for (int i = 0; i < m_values.Length; ++i)
            m_values[i] = value;
    }
}
