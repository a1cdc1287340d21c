// The level catalog is named both IehvBy6hllUd7lYhev.Camera and LevelData.Camera: one class.
global using LevelData = IehvBy6hllUd7lYhev;
