using Android.App;
using Android.Views;

namespace CyvoNor
{
    [Activity(Label = "ProfileActivity", Theme = "@style/HomeTheme")]
    public class ProfileActivity : BaseActivity
    {

    }
}
