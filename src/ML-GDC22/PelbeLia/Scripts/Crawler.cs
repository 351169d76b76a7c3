// An enemy that crawls along the ground
public class Crawler : Enemy
{
}
