/*
 * Regenerating resource meter that stores one timestamp, the tick at which the meter was last
 * empty, through the supplied getter and setter. The unit count is derived from the time elapsed
 * since then, capped at maxSize. Consuming or adding a unit shifts that timestamp by one unit's
 * worth of ticks.
 */
using System;

public class GasMeter
{
	public int maxSize;
	public int secondsPerUnit;

	Func<long> getLastTimeEmpty;
	Action<long> setLastTimeEmpty;

	public GasMeter(int _maxSize, int _secondsPerUnit, Func<long> _getLastTimeEmpty, Action<long> _setLastTimeEmpty)
	{
		maxSize = _maxSize;
		secondsPerUnit = _secondsPerUnit;
		getLastTimeEmpty = _getLastTimeEmpty;
		setLastTimeEmpty = _setLastTimeEmpty;
	}

	long UnitTicks
	{
		get { return TimeSpan.TicksPerSecond * secondsPerUnit; }
	}

	public int GetNumUnits()
	{
		long elapsed = DateTime.Now.Ticks - getLastTimeEmpty();
		if (elapsed <= 0)
		{
			return 0;
		}
		// For example, secondsPerUnit 60 with 150 seconds elapsed gives 2 units, capped at
		// maxSize.
		return (int)Math.Min(maxSize, elapsed / UnitTicks);
	}

	public void Consume()
	{
		int units = GetNumUnits();
		if (units == 0)
		{
			return;
		}

		if (units == maxSize)
		{
			// When full, time beyond the cap is discarded, so the meter restarts at maxSize-1 with
			// a fresh regeneration timer.
			setLastTimeEmpty(DateTime.Now.Ticks - (maxSize - 1) * UnitTicks);
		}
		else
		{
			setLastTimeEmpty(getLastTimeEmpty() + UnitTicks);
		}
	}

	public void FillOneUnit()
	{
		int units = GetNumUnits();
		if (units >= maxSize)
		{
			return;
		}

		setLastTimeEmpty(getLastTimeEmpty() - UnitTicks);
	}

	public void Fill()
	{
		setLastTimeEmpty(DateTime.Now.Ticks - maxSize * UnitTicks);
	}

	public TimeSpan TimeUntilNextDelivery()
	{
		int units = GetNumUnits();
		if (units >= maxSize)
		{
			return TimeSpan.Zero;
		}
		return new TimeSpan(getLastTimeEmpty() + (units + 1) * UnitTicks - DateTime.Now.Ticks);
	}

	public TimeSpan TimeUntilFull()
	{
		int units = GetNumUnits();
		if (units >= maxSize)
		{
			return TimeSpan.Zero;
		}
		return new TimeSpan(getLastTimeEmpty() + maxSize * UnitTicks - DateTime.Now.Ticks);
	}

	public int SecondsForFirstDelivery()
	{
		return (int)Math.Ceiling(TimeUntilNextDelivery().TotalSeconds);
	}
}
