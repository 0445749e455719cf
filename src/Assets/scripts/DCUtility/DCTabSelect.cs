public class DCTabSelect : DCTab
{
}
