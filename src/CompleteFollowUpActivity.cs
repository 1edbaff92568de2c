using Android.App;
using Android.Views;

namespace CyvoNor
{
    [Activity(Label = "CompleteFollowUpActivity", Theme = "@style/HomeTheme")]
    public class CompleteFollowUpActivity : BaseActivity
    {

    }
}
