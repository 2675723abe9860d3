/*
 * Holds a named note whose text form puts the name before the content.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Entities
{
    public class TestNote
    {
        public string Name { get; set; }
        public string Content { get; set; }
        public override string ToString()
        {
            // Six spaces separate the name and the content; a null part adds nothing to the
            // result.
            return Name + "      " + Content;
        }
    }
}
