/// <summary>
/// A bar showing a resource, such as the hull, as a fraction from 0 (empty) to 1 (full).
/// </summary>
public interface IResourceBar
{
    void SetBar(float value);
}
