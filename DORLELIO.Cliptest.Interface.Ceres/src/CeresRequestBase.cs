/*
 * Base for every request type here: it carries Item, Machine and User objects plus the Request,
 * Scope and Version strings.
 */
namespace DORLELIO.Cliptest.Interface.Ceres;

public class CeresRequestBase
{
    public Item Item { get; set; }
    public Machine Machine { get; set; }
    public User User { get; set; }
    public string Request { get; set; }
    public string Scope { get; set; }
    public string Version { get; set; }
}
