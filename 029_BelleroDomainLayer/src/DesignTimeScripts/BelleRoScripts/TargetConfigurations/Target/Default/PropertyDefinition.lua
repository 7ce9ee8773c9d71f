return {
    PropertyDefinition = function()
        return {
            { Name = "TargetInfo", Type = "TargetInfo", Default = {
                { Name = "RuntimeSeries", Type = "String" },
                { Name = "RuntimeModel", Type = "String" },
                { Name = "Resolution", Type = "String" },
                { Name = "Orientation", Type = "Int" }
            } }
        }
    end,
    CategoryDefinition = function()
        return {}
    end
}
