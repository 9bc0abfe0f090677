/*
 * Builds the per-item view for the attachment carousel: a vertical stack of image, red reason
 * text, syncing spinner and name, each bound by property name to the item.
 */
using ValdaDor.Mobile.Platform.Models.DataModels.Attachments;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdaDor.Mobile.Controls.Attachment
{
	using Attachment = global::ValdaDor.Mobile.Platform.Models.DataModels.Attachments.Attachment;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AttachmentCarouselControl : ContentView
	{
		/// <summary>
		/// Expression-bodied, so every read returns a new DataTemplate.
		/// </summary>
		private DataTemplate AttachmentItemTemplate => new DataTemplate(() =>
		{
			var attachmentImage = new Image
			{
				Aspect = Aspect.AspectFit
			};
			attachmentImage.SetBinding(Image.SourceProperty, nameof(Attachment.LocalPath));

			var reasonLabel = new Label
			{
				TextColor = Color.Red
			};
			// The property name comes from AttachmentOcr, so this only resolves on items that have
			// a Reason property.
			reasonLabel.SetBinding(Label.TextProperty, nameof(AttachmentOcr.Reason));

			var syncingIndicator = new ActivityIndicator();
			syncingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(Attachment.IsSyncing));
			// One flag drives both properties, so the spinner is hidden rather than idle when not
			// syncing.
			syncingIndicator.SetBinding(IsVisibleProperty, nameof(Attachment.IsSyncing));

			var nameLabel = new Label();
			nameLabel.SetBinding(Label.TextProperty, nameof(Attachment.CleanName));

			// Child order here is the top-to-bottom display order.
			return new StackLayout
			{
				Children =
				{
					attachmentImage,
					reasonLabel,
					syncingIndicator,
					nameLabel
				}
			};
		});
	}
}
