using System.Collections.ObjectModel;


namespace Avatar_Downloader
{
    /// <summary>
    /// The avatar pictures that the main page offers, one ItemViewModel each.
    /// </summary>
    public class MainViewModel
    {
        public MainViewModel()
        {
            this.Items = new ObservableCollection<ItemViewModel>();
        }

        /// <summary>
        /// A collection for ItemViewModel objects.
        /// </summary>
        public ObservableCollection<ItemViewModel> Items { get; private set; }

        public bool IsDataLoaded { get; private set; }

        /// <summary>
        /// Adds an item for each picture: its name on the main page, the file it is downloaded as
        /// and the name it is saved under.
        /// </summary>
        public void LoadData()
        {
            this.Items.Add(new ItemViewModel() { LineOne = "Body", LineTwo = "avatar-body.png", LineThree = "AvatarBody.jpg" });
            this.Items.Add(new ItemViewModel() { LineOne = "Large head", LineTwo = "avatarpic-l.png", LineThree = "AvatarHead.jpg" });
            this.Items.Add(new ItemViewModel() { LineOne = "Small head", LineTwo = "avatarpic-s.png", LineThree = "AvatarBody_small.jpg" });

            this.IsDataLoaded = true;
        }
    }
}
