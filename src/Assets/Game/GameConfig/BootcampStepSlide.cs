namespace GameConfig
{
	// BootcampStepData.Execute.Slide: the finger slide hint of a tutorial step (0: none).
	public enum BootcampStepSlide
	{
		Up = 1,
		Down = 2,
	}
}
