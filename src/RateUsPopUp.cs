/// <summary>
/// Asks for a rating; rating stops the prompt for good.
/// </summary>
public class RateUsPopUp : BasePopUp
{
    public void onClickRate()
    {
        UnlockManager.instance.SetRateused();
        Close();
    }

    public void onClickLater()
    {
        Close();
    }
}
