namespace ValdaDor.Mobile.Services.Models.Category
{
    /// <summary>
    /// Basic category data; ExpenseCategoryRules adds limits on top of it.
    /// </summary>
    public class ExpenseCategory
    {
        /// <summary>
        /// Category Id
        /// </summary
        public int Id { get; set; }

        /// <summary>
        /// Code of the category
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Description of the category
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Group the category falls under.
        /// </summary
        public string Group { get; set; }
    }
}
