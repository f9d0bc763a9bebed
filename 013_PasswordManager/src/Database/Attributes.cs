namespace PasswordManager.Database
{
    /// <summary>
    /// The field is the table's primary key; saving a tuple with the same key replaces the row.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    /// <summary>
    /// The field's column is declared NOT NULL.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// The member is not stored in the database.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
    public class DBIgnoreAttribute : Attribute
    {
    }
}
