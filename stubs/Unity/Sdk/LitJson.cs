// Stand-in for Prime31's LitJson (P31RestKit.LitJson): namespace only: nothing in the build calls it.
namespace P31RestKit.LitJson
{
    public class JsonMapper
    {
    }
}
