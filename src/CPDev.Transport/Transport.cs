namespace CPDev.Transport
{
}
