// Something that the player can pick up by clicking it
public interface ICollectable
{
    void CollectItem();
}
