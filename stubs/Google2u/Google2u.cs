// Stand-in for the Google2u sheet plug-in's interfaces: a sheet's table class and its row class.
namespace Google2u
{
    public interface IGoogle2uRow
    {
        string GetStringData(string colID);
    }

    public interface IGoogle2uDB
    {
        IGoogle2uRow GetGenRow(string in_RowString);
    }
}
