namespace Platformer
{
    public interface IMob
    {
        bool TouchingWiz { get; set; }
        bool AttackWiz { get; set; }
        void Hit(int damage);
    }
}
