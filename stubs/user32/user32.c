/* STAND-IN: not Windows' user32.dll. Mono on Linux looks for libuser32.dll.so
 * beside the exe when Controller calls FlashWindowEx (the temperature alarm);
 * there is no taskbar to flash here, so it flashes nothing and returns 0. */
int FlashWindowEx(void *pwfi)
{
	(void)pwfi;
	return 0;
}
