namespace Network.Dns
{
    /// <summary>
    /// One entry of the question section: the name asked for, the record type and class.
    /// </summary>
    public class Question
    {
        public Question(DomainName name, Type type)
        {
            Name = name;
            Type = type;
            Class = QClass.IN;
        }

        public DomainName Name { get; private set; }

        public Type Type { get; private set; }

        public QClass Class { get; set; }
    }
}
