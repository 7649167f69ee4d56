public partial class Scene_album
{
    /// <summary>
    /// The album screen's state set holds only None.
    /// </summary>
    enum State
    {
        None
    }
}
