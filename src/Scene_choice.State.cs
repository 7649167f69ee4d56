public partial class Scene_choice
{
    /// <summary>
    /// The choice screen's state set holds only None.
    /// </summary>
    enum State
    {
        None
    }
}
