using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.Windows;
using System.Windows.Controls;
using System;


namespace Avatar_Downloader.ViewModels
{
    public partial class about : PhoneApplicationPage
    {
        /// <summary>
        /// Page behind the about screen. Each button hands off to a phone task that opens outside
        /// the app, so the page keeps no state of its own.
        /// </summary>
        public about()
        {
            InitializeComponent();
        }

         /// <summary>
         /// Email Task
         /// </summary>
         /// <param name="to">Who the email is going to</param>
         /// <param name="subject">What the subject line is</param>
        public void SendEmail(string to, string subject)
        {
            //create new task
            EmailComposeTask emailcomposer = new EmailComposeTask();

            //create email with this information
            emailcomposer.To = to;
            // The task only pre-fills To and Subject. The user still writes and sends the message
            // in the mail app.
            emailcomposer.Subject = subject;

            //show email task
            emailcomposer.Show();
        }

        /// <summary>
        /// Email Button Clicked
        /// </summary>
        private void emailButton_Click(object sender, RoutedEventArgs e)
        {
            //start email task
            SendEmail("support@pinewood.example", "WP7 Avatar Downloader v1.0");
        }

        /// <summary>
        /// Website Button Clicked
        /// </summary>
        private void webButton_Click(object sender, RoutedEventArgs e)
        {
            //create new task
            WebBrowserTask tsk = new WebBrowserTask();

            //point task to website
            Uri u = new Uri("http://pinewood.example/wp7-app.php");
            // The Uri constructor throws UriFormatException on a malformed string, so this must
            // stay a well-formed absolute address.
            tsk.Uri = u;

            //show load task
            tsk.Show();
        }

        /// <summary>
        /// Other Apps Button Clicked
        /// </summary>
        private void appsButton_Click(object sender, RoutedEventArgs e)
        {
            //create new tasl
            MarketplaceSearchTask tsk = new MarketplaceSearchTask();

            //search for my apps
            tsk.SearchTerms = "Pinewood Apps";

            //load search task
            tsk.Show();
        }
    }
}
