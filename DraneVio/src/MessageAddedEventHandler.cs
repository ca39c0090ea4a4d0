namespace DraneVio
{
    /// <summary>
    /// Represents the method that will handle the 
    /// <see cref="ContentErrorsCollection.MessageAdded"/> 
    /// event of a ContentErrorsCollection object. 
    /// </summary>
    public delegate void MessageAddedEventHandler(object sender, 
        MessageAddedEventArgs e);

 }
