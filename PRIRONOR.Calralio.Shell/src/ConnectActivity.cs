/*
 * Activity type plugged into the activity framework through BaseActivity, with a fixed Name.
 */
namespace PRIRONOR.Calralio.Shell
{
    using PRIRONOR.Calralio.Activity;


    public class ConnectActivity : BaseActivity
    {
        public override string Name
        {
            get { return ""; }
        }
    }
}
