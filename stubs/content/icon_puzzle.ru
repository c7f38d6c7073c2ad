puzzle
