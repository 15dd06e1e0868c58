/// <summary>
/// Zombie that fires its attack whenever health is set to zero or below, before the new value is
/// stored.
/// </summary>
public class Bomber : Zombie
{
	public override float Health 
	{
		get { return base.Health; }
		set
		{
 			if (value <= 0)
			{
				Attack();
			}

			
			base.Health = value;
		}
	}

    protected override void Move(Actor.FacingType direction)
    {
            base.Move(direction);
    }

}
