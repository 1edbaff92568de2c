using Android.App;
using Android.Views;

namespace CyvoNor
{
    [Activity(Label = "LoginActivity", Theme = "@style/HomeTheme")]
    public class LoginActivity : BaseActivity
    {

    }
}
