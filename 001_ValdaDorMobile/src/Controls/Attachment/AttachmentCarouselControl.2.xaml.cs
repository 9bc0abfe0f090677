using System.CodeDom.Compiler;
using System.Reflection;
using Syncfusion.SfRotator.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml.Internals;

using ValdaDor.Mobile.Platform.Converters.Visibility;
using ValdaDor.Mobile.Platform.Converters.Images;
using ValdaDor.Mobile.Platform.TemplateSelectors;

namespace ValdaDor.Mobile.Controls.Attachment {
    public partial class AttachmentCarouselControl : ContentView {
        
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (ResourceLoader.IsEnabled) {
                ResourceLoader.ResourceLoadingQuery query = new ResourceLoader.ResourceLoadingQuery();
                query.AssemblyName = typeof(AttachmentCarouselControl).GetTypeInfo().Assembly.GetName();
                query.ResourcePath = "Controls/Attachment/AttachmentCarouselControl.xaml";
                query.Instance = this;
                if (ResourceLoader.CanProvideContentFor(query)) {
                    __InitComponentRuntime();
                    return;
                }
            }
            if (XamlLoader.XamlFileProvider != null && XamlLoader.XamlFileProvider(GetType()) != null) {
                __InitComponentRuntime();
                return;
            }

            var inverseVisibilityValueConverter = new InverseVisibilityValueConverter();
            var receiptOcrStatusValueConverter = new ReceiptOcrStatusValueConverter();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("AttachmentControl", this);
            if (StyleId == null) StyleId = "AttachmentControl";
            AttachmentControl = this;

            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("InverseVisibilityValueConverter", inverseVisibilityValueConverter);
            resources.Add("ReceiptOcrStatusValueConverter", receiptOcrStatusValueConverter);

            var imageViewLoader = new ImageViewTemplateLoader { root = this };
            var imageViewTemplate = new DataTemplate(imageViewLoader.LoadDataTemplate);
            imageViewLoader.parentValues = new object[] { imageViewTemplate, resources, this };
            resources.Add("ImageViewTemplate", imageViewTemplate);

            var pdfDocumentViewLoader = new PdfDocumentViewTemplateLoader { root = this };
            var pdfDocumentViewTemplate = new DataTemplate(pdfDocumentViewLoader.LoadDataTemplate);
            pdfDocumentViewLoader.parentValues = new object[] { pdfDocumentViewTemplate, resources, this };
            resources.Add("PdfDocumentViewTemplate", pdfDocumentViewTemplate);

            var documentViewLoader = new DocumentViewTemplateLoader { root = this };
            var documentViewTemplate = new DataTemplate(documentViewLoader.LoadDataTemplate);
            documentViewLoader.parentValues = new object[] { documentViewTemplate, resources, this };
            resources.Add("DocumentViewTemplate", documentViewTemplate);

            var ocrImageViewLoader = new OcrImageViewTemplateLoader { root = this };
            var ocrImageViewTemplate = new DataTemplate(ocrImageViewLoader.LoadDataTemplate);
            ocrImageViewLoader.parentValues = new object[] { ocrImageViewTemplate, resources, this };
            resources.Add("OcrImageViewTemplate", ocrImageViewTemplate);

            var ocrPdfViewLoader = new OcrPdfViewTemplateLoader { root = this };
            var ocrPdfViewTemplate = new DataTemplate(ocrPdfViewLoader.LoadDataTemplate);
            ocrPdfViewLoader.parentValues = new object[] { ocrPdfViewTemplate, resources, this };
            resources.Add("OcrPdfViewTemplate", ocrPdfViewTemplate);

            var addItemLoader = new AddItemTemplateLoader { root = this };
            var addItemTemplate = new DataTemplate(addItemLoader.LoadDataTemplate);
            addItemLoader.parentValues = new object[] { addItemTemplate, resources, this };
            resources.Add("AddItemTemplate", addItemTemplate);

            var attachments = new AttachmentRotatorTemplateSelector();
            attachments.AddItemTemplate = addItemTemplate;
            attachments.DocumentViewTemplate = documentViewTemplate;
            attachments.ImageViewTemplate = imageViewTemplate;
            attachments.OcrImageTemplate = ocrImageViewTemplate;
            attachments.OcrPdfTemplate = ocrPdfViewTemplate;
            attachments.PdfDocumentViewTemplate = pdfDocumentViewTemplate;
            resources.Add("AttachmentRotatorTemplateSelector", attachments);

            var appResources = Application.Current.Resources;

            Margin = new Thickness(-20, 0, -20, 0);
            Padding = new Thickness(0, 0, 0, 20);
            BackgroundColor = (Color)appResources["ValdaDor.Mobile.Controls.Page.BackgroundColor"];

            var stackLayout = new StackLayout();
            stackLayout.Margin = new Thickness(0);
            stackLayout.Padding = new Thickness(0);
            stackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            stackLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            var requiredLabel = new Label();
            requiredLabel.Padding = new Thickness(3);
            requiredLabel.BackgroundColor = (Color)appResources["ValdaDor.Color.OrangePrimary"];
            requiredLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            requiredLabel.HorizontalTextAlignment = TextAlignment.Center;
            requiredLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.AttachmentRequired", source: this));
            requiredLabel.Style = (Style)appResources["ValdaDor.Mobile.Controls.Label.Paragraph"];
            requiredLabel.Text = "Required*";
            requiredLabel.TextColor = (Color)appResources["ValdaDor.Color.White"];
            stackLayout.Children.Add(requiredLabel);

            var rotator = new SfRotator();
            rotator.Margin = new Thickness(0, 0, 0, 5);
            rotator.SetBinding(SfRotator.CommandProperty, new Binding("BindingContext.FullAttachmentMenuClickCommand", source: this));
            rotator.SetValue(SfRotator.DotPlacementProperty, DotPlacement.OutSide);
            rotator.DotsBorderColor = (Color)appResources["ValdaDor.Color.Grey60"];
            rotator.SetValue(SfRotator.EnableLoopingProperty, false);
            rotator.HorizontalOptions = LayoutOptions.FillAndExpand;
            rotator.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.ShowAttachmentList", source: this));
            rotator.ItemTemplate = attachments;
            rotator.SetBinding(SfRotator.ItemsSourceProperty, new Binding("BindingContext.AttachmentsList", source: this));
            rotator.SetValue(SfRotator.NavigationDirectionProperty, NavigationDirection.Horizontal);
            rotator.SetValue(SfRotator.NavigationStripModeProperty, NavigationStripMode.Dots);
            rotator.SetValue(SfRotator.NavigationStripPositionProperty, NavigationStripPosition.Bottom);
            rotator.SelectedDotColor = (Color)appResources["ValdaDor.Color.GreenPrimary"];
            rotator.SetBinding(SfRotator.SelectedIndexProperty, new Binding("BindingContext.SelectedIndex", BindingMode.TwoWay, source: this));
            rotator.UnselectedDotColor = (Color)appResources["ValdaDor.Color.Grey95"];
            rotator.VerticalOptions = LayoutOptions.FillAndExpand;
            stackLayout.Children.Add(rotator);

            var validationLabel = new Label();
            validationLabel.Padding = new Thickness(3);
            validationLabel.BackgroundColor = (Color)appResources["ValdaDor.Color.Error"];
            validationLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            validationLabel.HorizontalTextAlignment = TextAlignment.Center;
            validationLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsAttachmentsValid", converter: inverseVisibilityValueConverter, source: this));
            validationLabel.Style = (Style)appResources["ValdaDor.Mobile.Controls.Label.Paragraph"];
            validationLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.ValidationMessage", source: this));
            validationLabel.TextColor = (Color)appResources["ValdaDor.Color.White"];
            stackLayout.Children.Add(validationLabel);

            Content = stackLayout;
        }
    }
}
