using DocumentsTagger.DM;

namespace DocumentsTagger.UI.Model
{
    /// <summary>
    /// A suggested tag with the check box that picks it for accepting
    /// </summary>
    public class TagUIModel
    {
        public Tag Tag { get; private set; }
        public bool IsChecked { get; set; }

        public TagUIModel(Tag tag)
        {
            this.Tag = tag;
        }
    }
}
