/// <summary>
/// Contract for a UI that gives a block name and a Toggle returning strings.
/// </summary>
public interface IVoxelPlayerUI
{
    string BlockName();
    string[] Toggle(bool enable);
}
