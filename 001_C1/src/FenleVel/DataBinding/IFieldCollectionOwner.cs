/*
 * Collection owner that can return the value of a given Field.
 */
namespace C1.FenleVel.DataBinding
{
  public interface IFieldCollectionOwner : ICollectionOwner
  {
    object GetFieldValue(Field field);
  }
}
