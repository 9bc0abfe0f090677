/*
 * Base for form contexts: bindable, declaring rule setup and whole-form validation.
 */
using Prism.Mvvm;

namespace ValdaDor.Mobile.Platform.Models.ContextModels.Base
{
	public abstract class BaseModelContext : BindableBase
	{
		public abstract void AddValidations();
		public abstract bool Validate();
	}
}
