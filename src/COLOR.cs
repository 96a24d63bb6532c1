public class COLOR
{
}
