/// <summary>
/// The DIY eyeshadow popup.
/// </summary>
public class EyeshadowDiyPopup : BasePopUp
{
    public bool isEyeshadowPopup = true;

    public void onClickClose()
    {
        Close();
    }
}
