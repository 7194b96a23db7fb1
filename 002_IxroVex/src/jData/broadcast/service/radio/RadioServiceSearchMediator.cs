namespace jData.broadcast.service.radio
{
    /// <summary>
    /// Radio service search mediator.
    /// </summary>
    public class RadioServiceSearchMediator
    {
    }
}
