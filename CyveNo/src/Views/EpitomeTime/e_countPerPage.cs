namespace CyveNo.Views
{
    /// <summary>
    /// Page sizes the search pages offer.
    /// </summary>
    public enum e_countPerPage
    {
        ten = 10,
        twenty = 20,
        thirty = 30,
        Fifty = 50,
        OneHundred = 100
    }
}
