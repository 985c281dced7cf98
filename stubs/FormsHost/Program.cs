// Stand-in for the phone platform's start: starts the real App as a phone (or, with the argument
// "tablet", a tablet), prints the startup page, then the page the app goes on to.
using System;
using Xamarin.Forms;

namespace FormsHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var idiom = args.Length > 0 && args[0] == "tablet" ? TargetIdiom.Tablet : TargetIdiom.Phone;
            var app = Host.Start(idiom);
            Console.WriteLine(Host.Describe(app.MainPage));
            Host.Run(app.SendStart);
            Console.WriteLine(Host.Describe(Host.WaitFor<MIDALIA.Forms.PhoneViews.Login.MobileLoginPage>()));
        }
    }
}
