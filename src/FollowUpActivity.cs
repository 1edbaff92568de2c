using Android.App;
using Android.Views;

namespace CyvoNor
{
    [Activity(Label = "FollowUpActivity", Theme = "@style/HomeTheme")]
    public class FollowUpActivity : BaseActivity
    {

    }
}
