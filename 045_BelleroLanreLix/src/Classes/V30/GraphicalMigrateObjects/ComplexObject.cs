/*
 * Migrates a library equipment object, but only if the string read from its Type property is a key
 * in a fixed per-instance table. A listed object gets the base migration, with Type set to that
 * same source string. Any other object makes Migrate return null instead of a dictionary, so
 * callers must be ready for a null result. The table is built once per instance by the field
 * initializer, and each Migrate call only reads it. Repeated or reordered calls therefore see the
 * same table and give the same outcome for the same node.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.SharedInterfaces.Interfaces;
// ReSharper disable StringLiteralTypo

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    /// <summary>
    /// Adds no type-specific properties. Its only decisions are whether the object is supported at
    /// all and which Type string goes into the result.
    /// </summary>
    internal class ComplexObject : BaseGraphicObject
    {
        /// <summary>
        /// Kept from the constructor because the Type lookup happens in Migrate, not at
        /// construction.
        /// </summary>
        private readonly XPathNavigator _objectNavigator;
        /// <summary>
        /// Keys are the supported source Type names. Lookup uses the default string comparer, which
        /// is ordinal and case-sensitive, so "Tank1" matches but "tank1" or "Tank1 " does not. Six
        /// keys ("BasicBoiler", "Boiler2", "Bottle", "BottlingUnit", "Chiller", "Mixer") have a
        /// null value but still count as supported, because Migrate tests keys only. The collection
        /// initializer calls Add for each pair, so a duplicate key here throws ArgumentException
        /// when an instance is constructed.
        /// </summary>
        private readonly Dictionary<string, string> _complexObjectsTypeMapping = new Dictionary<string, string>
        {
            { "AGIMixer", "AGIMixer" },
            { "AirCompressor3", "AirCompressor3" },
            { "AirConditioner1", "AirConditioner1" },
            { "AirCylinder", "AirCylinder" },
            { "AirHandlingUnit5", "AirHandlingUnit5" },
            { "AirPoweredPump", "AirPoweredPump" },
            { "AirSweptPulverizer", "AirSweptPulverizer" },
            { "AirsweptTubularDryer", "AirsweptTubularDryer" },
            { "AnalogOutputFlowSensor", "AnalogOutputFlowSensor" },
            { "BaghouseDustCollector", "BaghouseDustCollector" },
            { "BasicBoiler", null },
            { "BasicBoiler2", "BasicBoiler2" },
            { "BasicChiller", "BasicChiller" },
            { "BasicHatch", "Hatch" },
            { "BasicMixer", "BasicMixer" },
            { "BasicMotor2", "Motor2" },
            { "BasicSumpPump", "SumpPump" },
            { "BeerCan", "BeerCan" },
            { "Blower1", "Blower1" },
            { "Boiler2", null },
            { "Boiler3", "Boiler3" },
            { "Boiler4", "Boiler4" },
            { "Boiler5", "Boiler5" },
            { "Boiler7", "Boiler7" },
            { "Bottle", null },
            { "BottlingUnit", null },
            { "BrakeMotor", "BrakeMotor" },
            { "BTUTotalizer", "BTUTotalizer" },
            { "BuildingChiller", "BuildingChiller" },
            { "BulkBagFiller", "BulkBagFiller" },
            { "BulkBagLoader", "BulkBagLoader" },
            { "CentrifugalPump1", "CentrifugalPump1" },
            { "CentrifugalPump2", "CentrifugalPump2" },
            { "CentrifugalPump3", "CentrifugalPump3" },
            { "CentrifugalPump7", "CentrifugalPump7" },
            { "CentrifugalPumpWithIntegralPumpMotorShaft", "CentrifugalPumpWithIntegralPumpMotorShaft" },
            { "CentrifugalSquareInlineFan", "CentrifugalSquareInlineFan" },
            { "CentrifugalTypeSifter", "CentrifugalTypeSifter" },
            { "ChemicalPump1", "ChemicalPump1" },
            { "Chiller", null },
            { "ChillerHeater", "ChillerHeater" },
            { "Clarifier", "Clarifier" },
            { "ColloidMixer", "ColloidMixer" },
            { "CompactSprayDryer", "CompactSprayDryer" },
            { "ConcentrateDispenser", "ConcentrateDispenser" },
            { "Condenser", "Condenser" },
            { "ConeCrusher", "ConeCrusher" },
            { "ContaminationFreePositiveDisplacementPump", "ContaminationFreePositiveDisplacementPump" },
            { "ContaminantBarrier2", "ContaminantBarrier2" },
            { "CoolFanAnimationFrame1", "CoolFanAnimationFrame1" },
            { "CoolPump", "CoolPump" },
            { "CorrosionResistantTankMedium", "CorrosionResistantTankMedium" },
            { "CorrosionResistantTankTall", "CorrosionResistantTankTall" },
            { "CrossBeltSeparator", "CrossBeltSeparator" },
            { "Cyclone1", "Cyclone1" },
            { "DayTank", "DayTank" },
            { "Deaerator1", "Deaerator1" },
            { "Deaerator3", "Deaerator3" },
            { "Dehumidifier", "Dehumidifier" },
            { "DiscPulverizer1", "DiscPulverizer1" },
            { "DoubleDamper", "DoubleDamper" },
            { "Drum", "Drum" },
            { "DryerCooler", "DryerCooler" },
            { "DustCollector2", "DustCollector2" },
            { "DustCollector3", "DustCollector3" },
            { "DustReclaim", "DustReclaim" },
            { "ExpansionJoint", "ExpansionJoint" },
            { "ExplosionProofMotor", "ExplosionProofMotor" },
            { "ExplosionProofPump", "ExplosionProofPump" },
            { "FilterSystem", "FilterSystem" },
            { "FlexibleWaterTubeBoilerCutaway", "FlexibleWaterTubeBoilerCutaway" },
            { "FlowElement1", "FlowElement1" },
            { "Flowmeter4", "Flowmeter4" },
            { "Flowmeter5", "Flowmeter5" },
            { "Flowmeter8", "Flowmeter8" },
            { "FlowMeterWithCone", "FlowMeterWithCone" },
            { "FlowSystem", "FlowSystem" },
            { "FlowTotalizer", "FlowTotalizer" },
            { "FlowTube", "FlowTube" },
            { "FreeStandingLegTank", "FreeStandingLegTank" },
            { "Furnace", "Furnace" },
            { "GasPump", "GasPump" },
            { "GlassBottleNoCap", "GlassBottleNoCap" },
            { "GlassBottleWithCap", "GlassBottleWithCap" },
            { "GlassLinedTank", "GlassLinedTank" },
            { "GrainSilo", "GrainSilo" },
            { "GrayShadedFan", "GrayShadedFan" },
            { "Grinder", "Grinder" },
            { "GrindingMill", "GrindingMill" },
            { "Hammermill1", "Hammermill1" },
            { "HeaterDamper", "HeaterDamper" },
            { "HeavyDutyPlasticCentrifugalPump", "HeavyDutyPlasticCentrifugalPump" },
            { "HighVacuumConveyor", "HighVacuumConveyor" },
            { "Homomixer", "Homomixer" },
            { "Hopper1", "Hopper1" },
            { "HorizontalPump1", "HorizontalPump1" },
            { "HorizontalPump3", "HorizontalPump3" },
            { "HorizontalPump4", "HorizontalPump4" },
            { "HorizontalPump6", "HorizontalPump6" },
            { "HydropneumaticTank", "HydropneumaticTank" },
            { "IndirectFiredIndustrialHeater1", "IndirectFiredIndustrialHeater1" },
            { "InlineAirFilter", "InlineAirFilter" },
            { "InlineMixerEmulsifier2", "InlineMixerEmulsifier2" },
            { "InverterDrive", "InverterDrive" },
            { "JawCrusher1", "JawCrusher1" },
            { "LargeConeBottomPolyethyleneTank", "LargeConeBottomPolyethyleneTank" },
            { "LargeVolumeChemicalAndSubmersiblePump", "LargeVolumeChemicalAndSubmersiblePump" },
            { "LossInWeightFeeder", "LossInWeightFeeder" },
            { "MagneticFlowmeter2", "MagneticFlowmeter2" },
            { "MagneticFlowmeter3", "MagneticFlowmeter3" },
            { "MassFlowmeter", "MassFlowmeter" },
            { "MeteringPump1", "MeteringPump1" },
            { "MicroFlowmeter", "MicroFlowmeter" },
            { "MixedFlowInlineFan", "MixedFlowInlineFan" },
            { "Mixer", null },
            { "MixTank", "MixTank" },
            { "Motor10", "Motor10" },
            { "Motor15", "Motor15" },
            { "Motor17", "Motor17" },
            { "Motor4", "Motor4" },
            { "Motor5", "Motor5" },
            { "Motor6", "Motor6" },
            { "Motor8", "Motor8" },
            { "MultiPointFlowMeter", "MultiPointFlowMeter" },
            { "NitrogenGenerator", "NitrogenGenerator" },
            { "OilPump", "OilPump" },
            { "OilWellPump", "OilWellPump" },
            { "Particles", "Particles" },
            { "PipelineMixer", "PipelineMixer" },
            { "PlantVacuumSystem", "PlantVacuumSystem" },
            { "PlasticBottle", "PlasticBottle" },
            { "PneumaticBrake", "PneumaticBrake" },
            { "PolyethyleneChemicalMixTank", "PolyethyleneChemicalMixTank" },
            { "PolyethyleneTank2", "PolyethyleneTank2" },
            { "PositiveDisplacementGearPump", "PositiveDisplacementGearPump" },
            { "PowerAndLiquidMixer", "PowerAndLiquidMixer" },
            { "PressureBlower", "PressureBlower" },
            { "PressureVessel", "PressureVessel" },
            { "PressurizationUnit", "PressurizationUnit" },
            { "Pump3D", "Pump3D" },
            { "RadiatorCoil", "RadiatorCoil" },
            { "Reactor3", "Reactor3" },
            { "Reactor5", "Reactor5" },
            { "Reactor6", "Reactor6" },
            { "Reactor7", "Reactor7" },
            { "ReactorTank", "ReactorTank" },
            { "ReactorWithHatchAndLadder", "ReactorWithHatchAndLadder" },
            { "RooftopUnit", "RooftopUnit" },
            { "RotaryAirlockFeeder1", "RotaryAirlockFeeder1" },
            { "RotaryCutter", "RotaryCutter" },
            { "RotaryVacuumPump", "RotaryVacuumPump" },
            { "SelfPrimingCentrifugalPump", "SelfPrimingCentrifugalPump" },
            { "ServoMotor1", "ServoMotor1" },
            { "ServoMotor2", "ServoMotor2" },
            { "ShaftEncoder", "ShaftEncoder" },
            { "Shredder1", "Shredder1" },
            { "Silo3", "Silo3" },
            { "SimpleValve", "SimpleValve" },
            { "SkidMountedBoiler", "SkidMountedBoiler" },
            { "SphericalTank2", "SphericalTank2" },
            { "SphericalTankWithRivets", "SphericalTankWithRivets" },
            { "SpiralConveyorWithHopper", "SpiralConveyorWithHopper" },
            { "SRHPump", "SRHPump" },
            { "StabilizationTank", "StabilizationTank" },
            { "StainlessSteelBlender2Closed", "StainlessSteelBlender2Closed" },
            { "StainlessSteelHeavyDutyMixer", "StainlessSteelHeavyDutyMixer" },
            { "StandardFlangePositiveDisplacementPump", "StandardFlangePositiveDisplacementPump" },
            { "SteamBoiler2", "SteamBoiler2" },
            { "SteppingMotorDriverUnit", "SteppingMotorDriverUnit" },
            { "StorageFacility10", "StorageFacility10" },
            { "StorageFacility12", "StorageFacility12" },
            { "StorageFacility3", "StorageFacility3" },
            { "StorageFacility4", "StorageFacility4" },
            { "StorageFacility7", "StorageFacility7" },
            { "StorageTankWithLadder", "StorageTankWithLadder" },
            { "SubmersibleSumpPump1", "SubmersibleSumpPump1" },
            { "Tank1", "Tank1" },
            { "Tank10", "Tank10" },
            { "Tank16", "Tank16" },
            { "Tank22", "Tank22" },
            { "Tank8", "Tank8" },
            { "Tank9", "Tank9" },
            { "ThermalPurgeUnit", "ThermalPurgeUnit" },
            { "TraySealer", "TraySealer" },
            { "TripleDamperPartiallyOpen", "TripleDamperPartiallyOpen" },
            { "TripleDamperWithCircularOpening", "TripleDamperWithCircularOpening" },
            { "TruckLoader", "TruckLoader" },
            { "TurbineMeter1", "TurbineMeter1" },
            { "TurboBlower", "TurboBlower" },
            { "UltrasonicFlowTransmitter", "UltrasonicFlowTransmitter" },
            { "VacuumBoost", "VacuumBoost" },
            { "VacuumMixerBlender", "VacuumMixerBlender" },
            { "VentilationSystem", "VentilationSystem" },
            { "VenturiFlowMeter", "VenturiFlowMeter" },
            { "VerticalBlender", "VerticalBlender" },
            { "VerticalPump10", "VerticalPump10" },
            { "VerticalPump3", "VerticalPump3" },
            { "VerticalPump4", "VerticalPump4" },
            { "VerticalPump5", "VerticalPump5" },
            { "VerticalPump8", "VerticalPump8" },
            { "VibratingBinDischargerWithDualOutlets", "VibratingBinDischargerWithDualOutlets" },
            { "ViscosityMeter", "ViscosityMeter" },
            { "VolumaticFeederMachine", "VolumaticFeederMachine" },
            { "VortexBlower", "VortexBlower" },
            { "VortexMeter", "VortexMeter" },
            { "WhitePump", "WhitePump" }
        };

        /// <summary>
        /// Hands the node and screen to the base class. The table field initializer runs before the
        /// base constructor, so the table exists before any constructor body runs.
        /// </summary>
        public ComplexObject(XPathNavigator objectNavigator, IScreen currentScreen) : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }

        /// <summary>
        /// Example: a node whose Type property reads "BasicHatch" passes the check and comes back
        /// with Type "BasicHatch". A node reading "Pump" is not a key, so the method returns null
        /// without building anything.
        /// </summary>
        public override IDictionary<string, object> Migrate()
        {
            // The Type string is read once per call and drives both the support check and the Type
            // written to the result. If this returned null, ContainsKey would throw
            // ArgumentNullException rather than report the object as unsupported.
            var objType = _objectNavigator.GetStringValueFromProperty("Type");
            // The check comes before base.Migrate, so an unsupported object triggers no base
            // migration and produces no partial dictionary.
            if (!_complexObjectsTypeMapping.ContainsKey(objType))
            {
                return null; // Unsupported object type
            }
            // Runs only for supported types. The dictionary returned is whatever the base class
            // assembles from the node and screen, including its Properties list.
            var newObject = base.Migrate();
            // Writes the string exactly as read from the node, replacing any Type the base
            // migration put in the dictionary. For example, "BasicMotor2" stays "BasicMotor2" and
            // "Tank1" stays "Tank1".
            newObject["Type"] = objType;
            // No properties beyond the base ones are added. The dictionary goes back as
            // base.Migrate built it, apart from the Type entry.
            return newObject;
        }
    }
}
