using Android.App;
using Android.Views;

namespace CyvoNor
{
    [Activity(Label = "RateNowActivity", Theme = "@style/HomeTheme")]
    public class RateNowActivity : BaseActivity
    {

    }
}
