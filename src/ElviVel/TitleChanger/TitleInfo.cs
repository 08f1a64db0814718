namespace ElviVel.TitleChanger
{
    /// <summary>The title changer's saved settings.</summary>
    internal class TitleInfo
    {
        public string Title { get; set; }
        public string CompanyName { get; set; }
    }
}
