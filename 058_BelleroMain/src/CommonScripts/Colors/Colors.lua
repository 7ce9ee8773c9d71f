return { [1] = { Name = 'Default' } }
