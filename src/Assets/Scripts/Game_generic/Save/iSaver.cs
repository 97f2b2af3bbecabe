using System.IO;

/// <summary>
/// Element that starts a new game and keeps its state in the binary save.
/// </summary>
public interface iSaver
{
    void StartNew();
    void SaveState(BinaryWriter bw);
    void LoadState(BinaryReader br);
}
