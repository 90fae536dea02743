namespace CPDev.Tools
{
}
