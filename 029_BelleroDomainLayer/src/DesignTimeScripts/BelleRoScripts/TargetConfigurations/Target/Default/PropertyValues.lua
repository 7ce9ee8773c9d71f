return {
    TargetInfo = { RuntimeSeries = "", RuntimeModel = "", Resolution = "", Orientation = 0 }
}
