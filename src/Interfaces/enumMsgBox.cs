namespace QuaneVel.Interfaces
{
    /// <summary>
    /// The buttons App.MessageBox offers.
    /// </summary>
    public enum enumMsgBoxButtons
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }

    /// <summary>
    /// The button the user pressed in App.MessageBox; closing the box otherwise counts as its last
    /// button (Cancel, No or OK).
    /// </summary>
    public enum enumMsgBoxResult
    {
        OK,
        Cancel,
        Yes,
        No
    }
}
