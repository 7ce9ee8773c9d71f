return function()
    return {}
end
