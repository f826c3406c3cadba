/*
 * Base for storage channels that load and save a value of type T as coroutines. Subclasses call
 * Start when an operation begins and Completed when it ends. These set the Ongoing, Status and
 * OperationComplete flags and raise the matching event, so callers can poll or subscribe.
 */
using System.Collections;


public abstract class IChannel<T> 
{
    public ChannelType ChannelType { get; protected set; }

    public T Data;

    public event ChannelEventHandler<T> OnStarted;
    public event ChannelEventHandler<T> OnCompleted;

    

    public bool Status { get; set; }

    public bool OperationComplete { get; set; }

    protected void Start()
    {
        this.Status = false;
        this.Ongoing = true;
        this.OperationComplete = false;
        if (OnStarted != null)
            OnStarted.Invoke(this, true);
    }

    /// <summary>
    /// Status holds the result, and OperationComplete stays true until the next Start resets it.
    /// </summary>
    protected void Completed(bool status)
    {
        this.Status = status;
        this.Ongoing = false;
        this.OperationComplete = true;
        if (OnCompleted != null)
            OnCompleted.Invoke(this, status);
    }

    /// <summary>
    /// UserProfile reads this to refuse a request while another is running.
    /// </summary>
    public bool Ongoing;

    public bool IsSaveOperation;

    public bool Encrypt ;

    public abstract IEnumerator Load();
    public abstract IEnumerator Save(T item);
}
