/*
 * Builds, in code, the view tree for one attachment item: a rounded thumbnail with a status strip
 * laid over its bottom edge, plus a name and a hint line underneath. Each binding path is read
 * from the item's binding context, which is expected to expose the AttachmentOcr members used here
 * (ThumbnailPath, Reason, IsSyncing, CleanName) together with DisplayStatus and IsDuplicate.
 * Colours and styles come from application resources, so the keys must be present in
 * Application.Current.Resources before this runs.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ValdaDor.Mobile.Controls.Attachment
{
    public partial class AttachmentCarouselControl : ContentView
    {
        /// <summary>
        /// Returns a new, separate tree on each call, so items never share view instances. The
        /// object return type matches the Func&lt;object&gt; that a DataTemplate constructor
        /// accepts.
        /// </summary>
        object LoadDataTemplate()
        {
            // An indexer lookup of a missing key in the resource dictionary throws, and the
            // (Color) cast fails if the resource holds some other type.
            Image backReceiptView = new Image
            {
                Aspect = Aspect.AspectFill,
                BackgroundColor = (Color)Application.Current.Resources["ValdaDor.Color.White"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The file path is bound on the source object rather than on the Image, so it updates
            // from ThumbnailPath in the item's context.
            FileImageSource thumbnailSource = new FileImageSource();
            thumbnailSource.SetBinding(FileImageSource.FileProperty, new Binding(nameof(AttachmentOcr.ThumbnailPath)));
            backReceiptView.Source = thumbnailSource;

            //Incoming/Outgoing/Duplicate BreadCrumb
            Image statusImage = new Image
            {
                HeightRequest = 40
            };
            // The converter receives the values in the order listed, DisplayStatus first and then
            // IsDuplicate. These two paths are plain strings rather than nameof, so a rename is
            // not caught at compile time.
            statusImage.SetBinding(Image.SourceProperty, new MultiBinding
            {
                Converter = (IMultiValueConverter)Application.Current.Resources["ReceiptOcrStatusValueConverter"],
                Bindings = {
                    new Binding ("DisplayStatus"),
                    new Binding ("IsDuplicate")
                }
            });

            //Label
            Label reasonLabel = new Label
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = Application.Current.Resources["ValdaDor.Mobile.Controls.Label.SmallParagraph"] as Style,
                TextColor = (Color)Application.Current.Resources["ValdaDor.Color.White"]
            };
            // Label Style lookups use "as Style", so a key that holds another type leaves the
            // label with a null style instead of throwing.
            reasonLabel.SetBinding(Label.TextProperty, new Binding(nameof(AttachmentOcr.Reason)));

            //AI Detail Status
            Frame syncFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(3.2),
                BackgroundColor = (Color)Application.Current.Resources["ValdaDor.Color.GreenPrimary"],
                CornerRadius = 10,
                Content = new Lottie.Forms.AnimationView
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    HeightRequest = 35,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Style = Application.Current.Resources["ValdaDor.Mobile.Controls.Loading.Sync.White"] as Style,
                    WidthRequest = 35
                }
            };
            // The frame and its animation are shown only while IsSyncing is true.
            syncFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(AttachmentOcr.IsSyncing)));

            // Uses the Light variant of the paragraph style and is centred, unlike the white
            // reason text.
            Label nameLabel = new Label
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = Application.Current.Resources["ValdaDor.Mobile.Controls.Label.SmallParagraph.Light"] as Style
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding(nameof(AttachmentOcr.CleanName)));

            // Create Back Image Grid Receipt Control            
            Grid backImageGridView = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(10),
                HeightRequest = 900,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions = {
                    new RowDefinition { Height=GridLength.Auto},
                    new RowDefinition { Height=GridLength.Star},
                    new RowDefinition { Height=GridLength.Auto},
                    new RowDefinition { Height=GridLength.Auto},
                    new RowDefinition { Height=new GridLength(20)},
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width=GridLength.Star},
                },
                Children = {
                    {
                        new Label{
                            // Placed at column 0, row 0, the Auto-height header row. Its glyph
                            // text depends on the font set by this icon style.
                            Style=Application.Current.Resources["ValdaDor.Icons.Label.Green"] as Style,
                            Text="\uf03e",
                            VerticalOptions=LayoutOptions.Center,
                            HorizontalOptions=LayoutOptions.Center,
                            HorizontalTextAlignment=TextAlignment.Center,
                            VerticalTextAlignment=TextAlignment.Center
                        }, 0, 0
                    },
                    {
                        new Frame{
                            // CornerRadius combined with IsClippedToBounds trims the thumbnail and
                            // the overlay strip to rounded corners. The frame sits in row 1, the
                            // Star row, so it takes whatever height the other rows leave.
                            Margin=new Thickness(2),
                            Padding=new Thickness(0),
                            CornerRadius=10,
                            HasShadow=false,
                            HorizontalOptions=LayoutOptions.FillAndExpand,
                            IsClippedToBounds=true,
                            Content=new Grid{
                                RowSpacing=0,
                                RowDefinitions={
                                    new RowDefinition{ Height=GridLength.Star },
                                },
                                ColumnDefinitions={
                                    new ColumnDefinition { Width=GridLength.Star},
                                },
                                Children={
                                    { backReceiptView, 0, 0 },
                                    //Add secondary controls
                                    {
                                        new StackLayout{
                                            // Shares cell 0,0 with the thumbnail and is added
                                            // after it, so it draws on top. EndAndExpand pins it
                                            // to the bottom, and the -1 bottom margin pushes it
                                            // one unit past the cell's lower edge.
                                            Margin=new Thickness(0,0,0,-1),
                                            Padding=new Thickness(30,10),
                                            BackgroundColor=(Color)Application.Current.Resources["ValdaDor.Color.TransparentMedium"],
                                            IsClippedToBounds=true,
                                            Orientation=StackOrientation.Horizontal,
                                            Spacing=20,
                                            VerticalOptions=LayoutOptions.EndAndExpand,
                                            Children={
                                                statusImage,
                                                reasonLabel,
                                                syncFrame
                                            }
                                        }, 0, 0
                                    }
                                }
                            }
                        }, 0, 1
                    },
                    { nameLabel, 0, 3 },
                    {
                        new Label{
                            // Goes in row 4, which has a fixed height of 20. No child is placed in
                            // row 2, so that Auto row takes no height.
                            HorizontalOptions=LayoutOptions.Center,
                            HorizontalTextAlignment=TextAlignment.Center,
                            Style=Application.Current.Resources["ValdaDor.Mobile.Controls.Label.SmallParagraph"] as Style,
                            Text="Tap to Update or View",
                            VerticalOptions=LayoutOptions.Center,
                            VerticalTextAlignment=TextAlignment.Center
                        }, 0, 4
                    }
                }
            };

            // Each returned tree gets its own NameScope, so registering "BackReceiptView" in every
            // item does not collide. Registering the same name twice in one scope throws.
            NameScope.SetNameScope(backImageGridView, new NameScope());
            // Lets FindByName("BackReceiptView") on the returned grid reach the thumbnail image.
            NameScope.GetNameScope(backImageGridView).RegisterName("BackReceiptView", backReceiptView);
            // An existing StyleId is left as it is; only a null one is given the name.
            if (backReceiptView.StyleId is null)
                backReceiptView.StyleId = "BackReceiptView";

            // Only the outer grid is returned, and every other element is reachable as a
            // descendant of it.
            return backImageGridView;
        }
    }
}
