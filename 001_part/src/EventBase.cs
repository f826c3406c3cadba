public class EventBase
{

}
