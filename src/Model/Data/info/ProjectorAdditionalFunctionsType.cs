/*
 * Bit flags for extra projector functions, combined with bitwise OR into one value.
 */
using System;

namespace GaldaLix.Model.Data.info
{
	[Flags]
	public enum ProjectorAdditionalFunctionsType
	{
		NoFunction = 0,
		PowerSupplyVoltageLog = 1,
		IntakeAirtemperatureLog = 2,
		EnvTemperatureLog = 4,
		PjConfigDumpData = 8,
		WithSMFDevice = 16,
		AllFlags = 15,
	}
}
