namespace WorkTracer.Data
{
}
