return {
    Configurations = {},
    PropertyValues = {}
}
