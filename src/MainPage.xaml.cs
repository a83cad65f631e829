using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;


namespace Avatar_Downloader
{
    public partial class MainPage : PhoneApplicationPage
    {
        //creates phototask
        PhotoChooserTask photoChooserTask;

        //created to keep track of which radiobutton is selected
        int av;

        /// <summary>
        /// Intialise
        /// </summary>
        public MainPage()
        {
            //intialise
            InitializeComponent();

            //create a new photochooser task
            photoChooserTask = new PhotoChooserTask();

            //waits for photo choosertask to be completed
            photoChooserTask.Completed += new EventHandler<PhotoResult>(photoChooserTask_Completed);
        }

     
        #region backgroundPage
        /// <summary>
        /// Button for choosing background for wallpaper
        /// </summary>
        #region button2_Click    
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Show throws InvalidOperationException if a chooser is already being launched, for
            // example after a quick double tap.
            try
            {
                //shows photochooser task
                photoChooserTask.Show();
            }
            catch (InvalidOperationException)
            {
                MessageBox.Show("Sorry something seems to have gone wrong. Please email me.");
            }

        }
        #endregion

        /// <summary>
        /// This is handling the returning result from the Custom Background Selection
        /// </summary>
        #region photoChooserTask_Completed  
        private void photoChooserTask_Completed(object sender, PhotoResult e)
        {
            //if task has completed without error
            if (e.TaskResult == TaskResult.OK)
            {
                // This message appears before the photo is decoded, so a failed decode shows it
                // and then the error message too.
                MessageBox.Show("Custom background set!");
                try
                {
                    // Set the value of the method's 'source' parameter.
                    BitmapImage bmp = new BitmapImage();
                    // SetSource throws when the chosen stream is not a readable image; the catch
                    // below reports that.
                    bmp.SetSource(e.ChosenPhoto);

                    // Create a new brush, set its source to the bitmap.
                    ImageBrush ib = new ImageBrush();
                    ib.ImageSource = bmp;

                    // Display the image in the user interface.
                    BGimage_preview.Background = ib;
                    // One brush feeds both the preview and BGimage, which is the element later
                    // rendered into the saved wallpaper.
                    BGimage.Background = ib;
                }
                catch (Exception)
                {
                    MessageBox.Show("Sorry something seems to have gone wrong. Please email me.");
                }
            }
        }
        #endregion
        #endregion

        #region appButtonBar
        /// <summary>
        /// This Is To Save The WriteableBitmap As Image and Image For Wallpaper
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            //if we are on the first pivot page
            if (main.SelectedIndex == 0)
            {
                //if radiobutton1 is selected
                if (av == 1 && image1.Visibility == Visibility.Visible)
                {
                    //copy image to storable memory
                    WriteableBitmap WBimg = new WriteableBitmap(image1, null);
                    // Each save passes the bitmap through the "bmp" entry in page state, then
                    // removes it: state that holds a bitmap can't be kept when the app is tombstoned.
                    PhoneApplicationService.Current.State["bmp"] = WBimg;
                    WriteableBitmap Simg = PhoneApplicationService.Current.State["bmp"] as WriteableBitmap;
                    PhoneApplicationService.Current.State.Remove("bmp");
                    // The element now shows its own snapshot instead of the downloaded
                    // BitmapImage.
                    image1.Source = Simg;

                    //save image to mediatecentre
                    MediaLibrary mediaLibrary = new MediaLibrary();
                    Stream stream = new MemoryStream();
                    // Orientation 0 and quality 100. Output size equals the rendered element's
                    // pixel size, so a 150 by 300 element gives a 150 by 300 JPEG.
                    Extensions.SaveJpeg(Simg, stream, Simg.PixelWidth, Simg.PixelHeight, 0, 100);
                    // SaveJpeg leaves the stream at its end. Without the rewind, SavePicture would
                    // read no bytes.
                    stream.Position = 0;
                    string picName = "AvatarBody.jpg";
                    mediaLibrary.SavePicture(picName, stream);
                    MessageBox.Show("Image Saved...");
                }

                //if radiobutton2 is selected
                if (av == 2 && image2.Visibility == Visibility.Visible)
                {
                    //copy image to storable memory
                    WriteableBitmap WBimg = new WriteableBitmap(image2, null);
                    PhoneApplicationService.Current.State["bmp"] = WBimg;
                    WriteableBitmap Simg = PhoneApplicationService.Current.State["bmp"] as WriteableBitmap;
                    PhoneApplicationService.Current.State.Remove("bmp");
                    image2.Source = Simg;

                    //save image to mediatecentre
                    MediaLibrary mediaLibrary = new MediaLibrary();
                    Stream stream = new MemoryStream();
                    Extensions.SaveJpeg(Simg, stream, Simg.PixelWidth, Simg.PixelHeight, 0, 100);
                    stream.Position = 0;
                    string picName = "AvatarHead.jpg";
                    mediaLibrary.SavePicture(picName, stream);
                    MessageBox.Show("Image Saved...");
                }

                //if radiobutton3 is selected
                if (av == 3 && image3.Visibility == Visibility.Visible)
                {
                    //copy image to storable memory
                    WriteableBitmap WBimg = new WriteableBitmap(image3, null);
                    PhoneApplicationService.Current.State["bmp"] = WBimg;
                    WriteableBitmap Simg = PhoneApplicationService.Current.State["bmp"] as WriteableBitmap;
                    PhoneApplicationService.Current.State.Remove("bmp");
                    image3.Source = Simg;

                    //save image to mediatecentre
                    MediaLibrary mediaLibrary = new MediaLibrary();
                    Stream stream = new MemoryStream();
                    Extensions.SaveJpeg(Simg, stream, Simg.PixelWidth, Simg.PixelHeight, 0, 100);
                    stream.Position = 0;
                    string picName = "AvatarBody_small.jpg";
                    mediaLibrary.SavePicture(picName, stream);
                    MessageBox.Show("Image Saved...");
                }
            }
            // Index 0 and 1 cannot both hold, so at most one branch runs. Any other pivot index
            // saves nothing.
            if (main.SelectedIndex == 1)
            {
                // The preview's avatar is copied into the wallpaper layout before BGimage is
                // rendered, so it appears in the output.
                image5.Source = image5_preview.Source;
                string FileName = "AvatarWallpaper.jpg";

                //save image to mediatecentre
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // CreateFile replaces any earlier AvatarWallpaper.jpg, so isolated storage
                    // only ever holds the latest wallpaper.
                    IsolatedStorageFileStream fs = isf.CreateFile(FileName);
                    // 480 by 800 is the portrait screen size. BGimage is drawn at its own
                    // coordinates, and anything outside this area is clipped.
                    WriteableBitmap bmp = new WriteableBitmap(480, 800);
                    bmp.Render(BGimage, null);
                    // Render results are not in the pixel buffer until Invalidate runs, so without
                    // it the JPEG would come out blank.
                    bmp.Invalidate(); //Draw Bitmap
                    Extensions.SaveJpeg(bmp, fs, bmp.PixelWidth, bmp.PixelHeight, 0, 100);
                    // The file must be closed before it is reopened for reading below.
                    fs.Close();

                    // The saved JPEG is read back from storage so the media library gets a
                    // complete, finished file.
                    fs = isf.OpenFile(FileName, System.IO.FileMode.Open, FileAccess.Read);
                    fs.Seek(0, SeekOrigin.Begin);
                    MediaLibrary library = new MediaLibrary();
                    library.SavePicture(FileName, fs);
                    fs.Close();
                }
                MessageBox.Show("Image Saved...");
            }
        }
        #endregion

        /// <summary>
        /// This is the button for downloading the images from the website.
        /// </summary>
        #region button1_Click    
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            //intial variable for username
            string USER = textBox1.Text;

            //show loading screen
            imageLoadingText.Visibility = Visibility.Visible;

            //if this actual option is selected by the used
            if (av == 1)
            {
                //show this image
                image1.Visibility = Visibility.Visible; image2.Visibility = Visibility.Collapsed; image3.Visibility = Visibility.Collapsed;

                //load image into app
                string avatarUrl1 = "http://avatar.xboxlive.com/avatar/" + USER + "/avatar-body.png";
                // The tag is placed into the path exactly as typed. An empty tag still produces a
                // request, which then reports through ImageFailed.
                BitmapImage myBitmapImage1 = new BitmapImage();
                myBitmapImage1.UriSource = new Uri(avatarUrl1, UriKind.Absolute);
                image1.Stretch = Stretch.Fill;
                // Setting Source starts an asynchronous download. The result arrives in
                // image1_ImageOpened or image1_ImageFailed.
                image1.Source = myBitmapImage1;
            }

            //if this actual option is selected by the used
            if (av == 2)
            {
                //show this image
                image1.Visibility = Visibility.Collapsed; image2.Visibility = Visibility.Visible; image3.Visibility = Visibility.Collapsed;

                //load image into app
                string avatarUrl2 = "http://avatar.xboxlive.com/avatar/" + USER + "/avatarpic-l.png";
                BitmapImage myBitmapImage2 = new BitmapImage();
                myBitmapImage2.UriSource = new Uri(avatarUrl2, UriKind.Absolute);
                image2.Stretch = Stretch.Fill;
                image2.Source = myBitmapImage2;
            }

            //if this actual option is selected by the used
            if (av == 3)
            {
                //show this image
                image1.Visibility = Visibility.Collapsed; image2.Visibility = Visibility.Collapsed; image3.Visibility = Visibility.Visible;

                //load image into app
                string avatarUrl3 = "http://avatar.xboxlive.com/avatar/" + USER + "/avatarpic-s.png";
                BitmapImage myBitmapImage3 = new BitmapImage();
                myBitmapImage3.UriSource = new Uri(avatarUrl3, UriKind.Absolute);
                image3.Stretch = Stretch.Fill;
                image3.Source = myBitmapImage3;
            }

            //load image into app
            string avatarUrl4 = "http://avatar.xboxlive.com/avatar/" + USER + "/avatar-body.png";
            // The wallpaper preview always uses the full body image, whatever av is, including 0
            // before any radio button is checked.
            BitmapImage myBitmapImage4 = new BitmapImage();
            myBitmapImage4.UriSource = new Uri(avatarUrl4, UriKind.Absolute);
            // UniformToFill keeps the aspect ratio and crops overflow, unlike Fill used for the
            // single images above.
            image5_preview.Stretch = Stretch.UniformToFill;
            image5_preview.Source = myBitmapImage4;

        }
        #endregion

        #region radiobutton
        #region radioButton1_Checked
        private void radioButton1_Checked(object sender, RoutedEventArgs e)
        {
            // av stays 0 until a radio button is checked. In that state the download fills only
            // the preview, and saving on the first pivot page does nothing.
            av = 1;
        }
        #endregion

        #region radioButton2_Checked
        private void radioButton2_Checked(object sender, RoutedEventArgs e)
        {
            av = 2;
        }
        #endregion

        #region radioButton3_Checked
        private void radioButton3_Checked(object sender, RoutedEventArgs e)
        {
            av = 3;
        }
        #endregion
        #endregion

        #region image
        #region image1_ImageOpened
        private void image1_ImageOpened(object sender, RoutedEventArgs e)
        {
            // Saving and background choice are enabled only after an image has actually opened.
            imageLoadingText.Visibility = Visibility.Collapsed;
            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
            button2.IsEnabled = true;
        }
        #endregion

        #region image1_ImageFailed
        private void image1_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Every failure, including an unknown tag, is reported as a missing connection. The
            // loading text stays visible, showing this message.
            imageLoadingText.Text = "Ooops. Looks like you don't have a data connection";
            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
            button2.IsEnabled = false;
        }
        #endregion
        #endregion


        #region globalbuttons
        /// <summary>
        /// This is the button to load information page
        /// </summary>
        #region ApplicationBarIconButton_Click_1   
        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            // The cast gives null if RootVisual is not a frame. App sets it to RootFrame after the
            // first navigation, so it is a frame by the time this button can be tapped.
            PhoneApplicationFrame frame = Application.Current.RootVisual as PhoneApplicationFrame;
            frame.Navigate(new Uri("/info.xaml", UriKind.Relative));
        }
        #endregion
        #endregion
    }
}
