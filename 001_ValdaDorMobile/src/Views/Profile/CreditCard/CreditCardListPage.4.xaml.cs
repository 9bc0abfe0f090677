/*
 * Code-behind for the credit card list page that builds, in code, the visual cell for one credit
 * card. The constructor hands the Prism navigation service to the shared page base and then loads
 * the compiled XAML. LoadDataTemplate creates a Syncfusion card view whose bindings name
 * CreditCard properties, so each cell expects a CreditCard as its binding context. Every style,
 * colour and converter comes through FindTemplateResource, which checks the page's own resources
 * before the application's.
 */
using Prism.Navigation;

using System;

using ValdaDor.Mobile.Platform.Base.View;
using ValdaDor.Mobile.Platform.ViewModels.Profile.CreditCard;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Views.Profile.CreditCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardListPage : ValdaDorPageBase<CreditCardListViewModel>
    {
        /// <summary>
        /// InitializeComponent runs after the base constructor, so the base page is set up before
        /// the XAML content is loaded.
        /// </summary>
        public CreditCardListPage(INavigationService navigationService)
            : base(navigationService)
        {
            InitializeComponent();
        }

        /// <inheritdoc cref="ValdaDorPageBase{TValdaDorViewModel}.OnBind"/>
        protected override void OnBind()
        {
            base.OnBind();
        }

        /// <summary>
        /// Checks the page dictionary first so that a page-level resource overrides an
        /// application-level one with the same key. A key found only in
        /// Application.Current.Resources is read from there instead.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            // The null check matters because a page with no resources declared in XAML may have no
            // dictionary to search.
            return Resources != null && Resources.TryGetValue(key, out var value)
                ? value
                : Application.Current.Resources[key];
        }

        /// <summary>
        /// Returns object rather than View, which matches the Func&lt;object&gt; factory shape a
        /// DataTemplate constructor takes. Each call builds a fresh, separate tree of controls.
        /// </summary>
        private object LoadDataTemplate()
        {
            var cardView = new Syncfusion.XForms.Cards.SfCardView();
            // StatusColour drives the card's indicator strip here and the status text colour
            // further down, so both always show the same colour.
            cardView.SetBinding(Syncfusion.XForms.Cards.SfCardView.IndicatorColorProperty,
                nameof(ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard.StatusColour));
            cardView.Style = (Style)FindTemplateResource("ValdaDor.Mobile.Controls.Card.Status");

            // The three rows size as Auto, Auto and the remainder. The columns split the width
            // left after the 30-unit third column equally, so a 330-wide cell gives 150, 150 and
            // 30.
            var grid = new Grid
            {
                Style = (Style)FindTemplateResource(
                    "ValdaDor.Mobile.Controls.Cells.Default.Spaced.Status"),
                RowDefinitions =
                {
                    new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                    new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                    new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("30") }
                }
            };

            var aliasLabel = new Label
            {
                Margin = new Thickness(10, 10, 10, 0),
                Style = (Style)FindTemplateResource("ValdaDor.Mobile.Controls.Cells.Default.Heading")
            };
            // The alias heading sits in the first row and first column, above the detail stack.
            Grid.SetRow(aliasLabel, 0);
            Grid.SetColumn(aliasLabel, 0);
            aliasLabel.SetBinding(Label.TextProperty,
                nameof(ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard.Alias));
            grid.Children.Add(aliasLabel);

            // The number, holder name and status labels stack vertically in one cell, in the
            // second row and first column, so they take only one grid slot.
            var detailStack = new StackLayout
            {
                Style = (Style)FindTemplateResource("ValdaDor.Mobile.Controls.Cells.SmallDetail.StackLayout")
            };
            Grid.SetRow(detailStack, 1);
            Grid.SetColumn(detailStack, 0);

            var numberLabel = new Label
            {
                Style = (Style)FindTemplateResource("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
            };
            numberLabel.SetBinding(Label.TextProperty,
                nameof(ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard.Number));
            detailStack.Children.Add(numberLabel);

            var holderNameLabel = new Label
            {
                Style = (Style)FindTemplateResource("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
            };
            holderNameLabel.SetBinding(Label.TextProperty,
                nameof(ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard.HolderName));
            detailStack.Children.Add(holderNameLabel);

            var statusLabel = new Label
            {
                Style = (Style)FindTemplateResource("ValdaDor.Mobile.Controls.Cells.Default.SmallDetail")
            };
            statusLabel.SetBinding(Label.TextProperty,
                nameof(ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard.Status));
            statusLabel.SetBinding(Label.TextColorProperty,
                nameof(ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard.StatusColour));
            detailStack.Children.Add(statusLabel);

            grid.Children.Add(detailStack);

            var cardTypeImage = new Image
            {
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.End
            };
            // CardTypeToImageConverter turns the card's Type value into an image source. It must
            // exist in the page or application resources, or the cast gets no usable converter.
            cardTypeImage.SetBinding(Image.SourceProperty,
                new Binding(nameof(ValdaDor.Mobile.Platform.Models.DataModels.CreditCard.CreditCard.Type))
                {
                    Converter = (IValueConverter)FindTemplateResource("CardTypeToImageConverter")
                });
            cardTypeImage.VerticalOptions = LayoutOptions.Start;
            cardTypeImage.WidthRequest = 45;

            var cardTypeFrame = new Frame
            {
                Margin = new Thickness(10, 5, 0, 0),
                Padding = new Thickness(3),
                BackgroundColor = (Color)FindTemplateResource("ValdaDor.Color.Grey80"),
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 40,
                Content = cardTypeImage
            };
            // Spanning all three rows lets the card-type frame centre vertically against the whole
            // cell rather than just the heading row.
            Grid.SetRow(cardTypeFrame, 0);
            Grid.SetRowSpan(cardTypeFrame, 3);
            Grid.SetColumn(cardTypeFrame, 1);
            grid.Children.Add(cardTypeFrame);

            var rightAngleLabel = new Label
            {
                Style = (Style)FindTemplateResource("ValdaDor.Mobile.Controls.Cells.Default.RightAngle"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The right-angle label fills the fixed 30-wide column and spans every row, like the
            // frame, so it stays vertically centred.
            Grid.SetRow(rightAngleLabel, 0);
            Grid.SetRowSpan(rightAngleLabel, 3);
            Grid.SetColumn(rightAngleLabel, 2);
            grid.Children.Add(rightAngleLabel);

            // The grid becomes the card's only content, and the card view is the root the caller
            // receives.
            cardView.Content = grid;

            return cardView;
        }
    }
}
