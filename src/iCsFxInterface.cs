public interface iCsFxInterface
{
}
