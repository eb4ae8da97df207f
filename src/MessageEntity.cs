/// <summary>
/// 消息内容：发送者和参数
/// </summary>
public class MessageEntity
{
    public object Sender;
    public object[] Value;

    public MessageEntity(object sender, params object[] value)
    {
        Sender = sender;
        Value = value;
    }
}
