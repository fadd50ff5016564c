/*
 * Marks an object that ServiceRepository can hold and hand out by type.
 */
public interface Service
{
}
