using UnityEngine;

/// <summary>
/// Aim of a held pig: an arrow from the pig centre along the launch direction, as long as the pull.
/// With the sight on (Store) the flight path is dotted too, for launches of at least
/// sightMinVelos.
/// </summary>
public class CPigDirection : CObject
{
	// frames of @x/filter_objects.bin: the arrow, pointing right, and a dot of the sight
	private const int ARROW_FRAME = 46;
	private const int SIGHT_FRAME = 47;

	private const int SIGHT_POINTS_COUNT = 12;
	private const float SIGHT_POINTS_TIME = 0.07f;

	private CQuadSprite arrow;
	private CQuadSprite sight;

	private bool touched;
	private Vector2 pigCenter;
	private Vector2 direct;
	private Vector2 velocity;

	public CPigDirection()
	{
	}

	public void create()
	{
		arrow = new CQuadSprite();
		arrow.debugName = debugName + "_arrow";
		arrow.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
		arrow.setFrame(ARROW_FRAME);
		arrow.transformType = CDrawedMesh.E_TRANSFORM_TYPE.TFM_TRS;

		sight = new CQuadSprite();
		sight.debugName = debugName + "_sight";
		sight.createFromFiles(ResConfig.ROT_OBJECTS_SPRITE_FILENAME, ResConfig.ROT_OBJECTS_IMAGE_FILENAME);
		sight.setFrame(SIGHT_FRAME);

		endTouch();
	}

	public override void release()
	{
		arrow.release();
		sight.release();
		base.release();
	}

	/// <summary>
	/// The pig is held still while aiming, so its centre is taken once.
	/// </summary>
	public void beginTouch(Vector2 _pigCenter)
	{
		touched = true;
		pigCenter = _pigCenter;
		direct = Vector2.zero;
		velocity = Vector2.zero;
	}

	/// <summary>
	/// _direct is the pull (launch direction, length up to pigDirectionMaxRadius), _velocity the
	/// launch velocity it gives.
	/// </summary>
	public void setDirection(Vector2 _direct, Vector2 _velocity)
	{
		direct = _direct;
		velocity = _velocity;
	}

	public void endTouch()
	{
		touched = false;
		arrow.showed = false;
	}

	/// <summary>
	/// The arrow is shown once the pull is long enough to launch, stretched to the pull.
	/// </summary>
	public void process()
	{
		if (touched && direct.magnitude >= ResConfig.pigDirectionMinRadius)
		{
			arrow.showed = true;
			arrow.setRotate(Mathf.Atan2(direct.y, direct.x) * Mathf.Rad2Deg);
			arrow.setScale(direct.magnitude / arrow.getWidth(), 1f);
			arrow.setPosite(pigCenter + direct / 2f);
		}
		else
		{
			arrow.showed = false;
		}
		arrow.process();
	}

	/// <summary>
	/// Sight dots follow p(t) = p0 + v t + g t^2 / 2 from the pig centre.
	/// </summary>
	public void draw()
	{
		arrow.draw();

		if (arrow.showed && Store.isSightEnable() && velocity.magnitude >= ResConfig.sightMinVelos)
		{
			Vector2 gravity = Physics.gravity;
			for (int i = 1; i <= SIGHT_POINTS_COUNT; i++)
			{
				float t = i * SIGHT_POINTS_TIME;
				sight.setPosite(pigCenter + velocity * t + gravity * (t * t / 2f));
				sight.draw();
			}
		}
	}
}
