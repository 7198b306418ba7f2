namespace WpfApp.Logic
{
    /// <summary>
    /// One entry of a product's version list: the version's global name and its shown name.
    /// </summary>
    public class ProductVersionModel
    {
        public string? globalName { get; set; }
        public string? localName { get; set; }
    }
}
