using UnityEngine;

/// <summary>
/// What the game keeps about the device: the accelerometer settings that Settings saves (filled
/// by the calibration in the options), whether the last level loaded fast, and the screen turning
/// between the two portrait orientations.
/// </summary>
public class Device
{
	//! ось акселерометра, по которой калибровка нашла наклон
	public enum E_ACCEL_TYPE
	{
		NONE = 0,
		X,
		Y
	}

	public static E_ACCEL_TYPE accelType;
	//! ориентация экрана, при которой сделана калибровка
	public static ScreenOrientation accelOrient;
	//! последний уровень загрузился быстро (панели тогда не пишут "загрузка")
	public static bool isFast;

	private static bool accelEnabled;
	private static float leftAccelLimit;
	private static float rightAccelLimit;
	private static DeviceOrientation orientation;

	/// <summary>
	/// Defaults: no tilt control and no calibration. Settings.init runs after this and puts back
	/// the saved values.
	/// </summary>
	public static void init()
	{
		accelEnabled = false;
		accelType = E_ACCEL_TYPE.NONE;
		accelOrient = ScreenOrientation.Portrait;
		leftAccelLimit = 0;
		rightAccelLimit = 0;
		isFast = false;
		orientation = DeviceOrientation.Unknown;
	}

	/// <summary>
	/// The game stands upright: only a turn to portrait or upside-down portrait turns the screen;
	/// landscape and face up/down keep the current one.
	/// </summary>
	public static void process()
	{
		DeviceOrientation newOrientation = Input.deviceOrientation;
		if ((newOrientation == DeviceOrientation.Portrait || newOrientation == DeviceOrientation.PortraitUpsideDown) &&
			newOrientation != orientation)
		{
			orientation = newOrientation;
			RenderMgr.setOrientation(orientation);
		}
	}

	public static bool isAccelEnabled()
	{
		return accelEnabled;
	}

	public static void setAccelEnabled(bool enabled)
	{
		accelEnabled = enabled;
	}

	//! значение по оси accelType при наклоне влево
	public static float getLeftAccelLimit()
	{
		return leftAccelLimit;
	}

	public static void setLeftAccelLimit(float limit)
	{
		leftAccelLimit = limit;
	}

	//! значение по оси accelType при наклоне вправо
	public static float getRightAccelLimit()
	{
		return rightAccelLimit;
	}

	public static void setRightAccelLimit(float limit)
	{
		rightAccelLimit = limit;
	}
}
